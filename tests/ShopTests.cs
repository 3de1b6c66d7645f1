using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu as First boots it, with the prefab details the shop screens read: tab labels, buttons,
// toggles, the gachapon animations and the characters' prefabs. What the game sets at run time (a
// slot's owner, the no-ads slot) is taken out of the blank prefabs.
static class ShopScene
{
    public static void Boot()
    {
        Scene.Boot();
        ShopPanel shop = Template<ShopPanel>("ShopPanel");
        foreach (Toggle tab in shop.tabs)
            new GameObject("Label").transform.SetParent(tab.transform);
        UnityEngine.Object.Destroy(shop.noadsSlot.gameObject);
        ShopSlot slot = Template<ShopSlot>("ShopSlot");
        UnityEngine.Object.Destroy(slot.shop.gameObject);
        slot.refGacha = new[] { "C", "B", "A", "S" }.Select(r => new GameObject("Gacha" + r)).ToArray();
        ItemSlot item = Template<ItemSlot>("ItemSlot");
        item.gameObject.AddComponent<Toggle>();
        UnityEngine.Object.Destroy(item.target.gameObject);
        CarrySlot carry = Template<CarrySlot>("CarrySlot");
        carry.gameObject.AddComponent<Toggle>();
        carry.showImage.gameObject.SetActive(false);
        ItemShopPanel items = Template<ItemShopPanel>("ItemShopPanel");
        items.itemReady.SetActive(false);
        foreach (GameObject b in new[] { items.buyBut.gameObject, items.playBut.gameObject, items.menuBut })
            b.AddComponent<Button>();
        Engine.Run(120);
    }

    public static T Template<T>(string name) where T : Component
    {
        return ((GameObject)Resources.Supplied["Prefabs/UIs/" + name]).GetComponent<T>();
    }

    // The menu's shop button, then the end of the panel's slide-in animation (its event calls
    // FirstRun) and the tab toggle that the panel switches on.
    public static ShopPanel Open()
    {
        Engine.FindComponents<ShopButton>().First(b => b.gameObject.activeInHierarchy).RunShop();
        Engine.Step();
        ShopPanel panel = Game.shopUI;
        typeof(ShopPanel).GetMethod("FirstRun", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, null);
        Engine.Run(2);
        panel.RunToggle(Array.FindIndex(panel.tabs, t => t.isOn));
        Engine.Step();
        return panel;
    }

    public static List<ShopSlot> Slots(ShopPanel panel)
    {
        return Enumerable.Range(0, panel.StoreLocate.childCount).Select(i => panel.StoreLocate.GetChild(i).GetComponent<ShopSlot>()).ToList();
    }

    public static bool Shows(ShopPanel panel, int tab)
    {
        return panel.tabs[tab].GetComponent<Image>().sprite == panel.tabsBG[1];
    }

    public static void Balance(int gold, int gem)
    {
        PlayerPrefs.SetInt("Gold", gold);
        PlayerPrefs.SetInt("Gem", gem);
        Game.LoadGold();
        Game.LoadGem();
    }
}

public class ShopTests : GameTest
{
    const int Cookie = 4; // 12,000 coins or 120 gems

    static ShopSlot CharSlot(ShopPanel panel, int id, ValueType price)
    {
        return ShopScene.Slots(panel).First(s => s.id == id && s.buyImage.sprite == s.ButtonTypeRef[price == ValueType.COIN ? 2 : 1]);
    }

    [Fact]
    public void RunShopOpensTheGemTabWithUnpaidBilling()
    {
        ShopScene.Boot();
        ShopScene.Balance(0, 5);
        ShopPanel panel = ShopScene.Open();
        Assert.Equal(1, panel.select);
        Assert.True(ShopScene.Shows(panel, 1));
        // The no-ads offer first, then the three packs of GemConfig, each doubled for a first buy.
        List<ShopSlot> slots = ShopScene.Slots(panel);
        Assert.Equal(new[] { -1, 0, 1, 2 }, slots.Select(s => s.id));
        Assert.Equal(new[] { 200, 1100, 2400 }, slots.Skip(1).Select(s => s.AddValue.GetValue()));
        // Billing never completes a purchase: pressing a pack, no-ads or restore grants nothing.
        slots[1].SelectOrBuy();
        slots[0].SelectOrBuy();
        slots[0].Restore();
        Assert.Equal(5, Game.Gem.GetValue());
        // Once no-ads is bought, the tab no longer offers it.
        RemoteIAPController billing = RemoteIAPController.GetInstance();
        billing.MarkPurchased(GameData.IAPNonConsumableProductsID[0]);
        try
        {
            panel.RunToggle(1, true);
            Engine.Step();
            Assert.Equal(new[] { 0, 1, 2 }, ShopScene.Slots(panel).Select(s => s.id));
        }
        finally
        {
            ((HashSet<string>)typeof(RemoteIAPController).GetField("purchased", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(billing)).Clear();
        }
    }

    [Fact]
    public void BoughtCharacterIsChargedListedAndSelected()
    {
        ShopScene.Boot();
        ShopScene.Balance(12000, 0);
        ShopPanel panel = ShopScene.Open();
        panel.RunToggle(0);
        Engine.Step();
        Assert.Equal(0, Game.GetCharState(Cookie));
        CharSlot(panel, Cookie, ValueType.COIN).SelectOrBuy();
        Game.curDialog.RunYes();
        Engine.Step();
        Assert.Equal(0, Game.Gold.GetValue());
        Assert.Equal(1, Game.GetCharState(Cookie));
        // Owned characters lead the list with no price; pressing one selects it and saves it.
        ShopSlot owned = ShopScene.Slots(panel)[1];
        Assert.Equal(new[] { 0, Cookie }, ShopScene.Slots(panel).Take(2).Select(s => s.id));
        Assert.Equal("Select", owned.priceText.text);
        owned.SelectOrBuy();
        Engine.Step();
        Assert.Equal(2, Game.GetCharState(Cookie));
        Assert.Equal(1, Game.GetCharState(0));
        Assert.Equal(Cookie, PlayerPrefs.GetInt("UseChar", 0));
    }

    // Too little of the price's currency turns Yes into a trip to that currency's tab; a balance
    // spent while the dialog was open is checked again on Yes.
    [Theory]
    [InlineData(ValueType.GEM, 120, 0, 1, 0)]
    [InlineData(ValueType.GEM, 119, 0, 0, 1)]
    [InlineData(ValueType.COIN, 11999, 0, 0, 2)]
    [InlineData(ValueType.COIN, 12000, 1, 0, 0)]
    public void CharacterBuyNeedsTheWholePrice(ValueType price, int balance, int spent, int state, int tabAfter)
    {
        ShopScene.Boot();
        ShopScene.Balance(price == ValueType.COIN ? balance : 0, price == ValueType.GEM ? balance : 0);
        ShopPanel panel = ShopScene.Open();
        panel.RunToggle(0);
        Engine.Step();
        CharSlot(panel, Cookie, price).SelectOrBuy();
        ShopScene.Balance(Game.Gold.GetValue() - spent, Game.Gem.GetValue());
        Game.curDialog.RunYes();
        Engine.Step();
        Assert.Equal(state, Game.GetCharState(Cookie));
        Assert.Equal(state == 1 ? 0 : balance - spent, price == ValueType.COIN ? Game.Gold.GetValue() : Game.Gem.GetValue());
        Assert.True(ShopScene.Shows(panel, tabAfter));
    }

    // A coin discount takes its percent off the gems the pack costs.
    [Theory]
    [InlineData(10, 0, 1000, 2, 0)]
    [InlineData(9, 0, 0, 1, 0)]
    [InlineData(10, 1, 0, 2, 0)]
    [InlineData(5, 0, 1000, 2, 50)]
    public void CoinPackCostsGems(int gems, int spent, int goldAfter, int tabAfter, int discount)
    {
        InGameCollection.CoinDiscountPercent = discount;
        ShopScene.Boot();
        ShopScene.Balance(0, gems);
        ShopPanel panel = ShopScene.Open();
        panel.RunToggle(2);
        Engine.Step();
        ShopScene.Slots(panel)[0].SelectOrBuy();
        ShopScene.Balance(0, gems - spent);
        Game.curDialog.RunYes();
        Engine.Step();
        Assert.Equal(goldAfter, Game.Gold.GetValue());
        Assert.Equal(goldAfter > 0 ? 0 : gems - spent, Game.Gem.GetValue());
        Assert.True(ShopScene.Shows(panel, tabAfter));
    }

    // The purchase's revenue goes to attribution with a point, whatever the device's locale.
    [Fact]
    public void PurchaseRevenueIsSentWithAPoint()
    {
        CultureInfo locale = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        try
        {
            new GameObject("AppsFlyer").AddComponent<AppsFlyerController>().IAPSendEcommerce("t1", "gem0", new ProductDetails { title = "Gems", priceAmount = 1.99, currencyCode = "USD" });
            Assert.Contains("af_revenue=1.99,", AppsFlyer.Sent.Last());
        }
        finally
        {
            CultureInfo.CurrentCulture = locale;
        }
    }

    [Fact]
    public void GachaponGivesAnUnownedCharacterOfItsRank()
    {
        ShopScene.Boot();
        ShopScene.Balance(4000, 7);
        Game.AddNewChar(2, ValueType.NONE); // rank B: Pudding owned, Macaron left
        ShopPanel panel = ShopScene.Open();
        panel.RunToggle(3);
        Engine.Step();
        // Bronze for coins, silver for coins and gems, gold and rainbow for gems.
        List<ShopSlot> slots = ShopScene.Slots(panel);
        Assert.Equal(new[] { 0, 1, 1, 2, 3 }, slots.Select(s => s.id));
        slots[1].SelectOrBuy();
        Game.curDialog.RunYes();
        Assert.Equal(0, Game.Gold.GetValue());
        Engine.Run(240); // the capsule's animation, 3.7 s
        Assert.NotNull(Game.GachaUI);
        Assert.Equal(1, Game.GetCharState(3));
        Assert.Equal(new[] { 0, 7 }, new[] { Game.Gold.GetValue(), Game.Gem.GetValue() });
        // Rank B is all owned now: its capsule stays listed but can't be bought.
        slots = ShopScene.Slots(panel);
        Assert.Equal(new[] { true, false, false, true, true }, slots.Select(s => s.BuyButton.interactable));
    }
}
