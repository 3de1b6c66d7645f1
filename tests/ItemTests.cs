using System;
using System.Collections.Generic;
using System.Linq;
using Blocks.Player;
using Core;
using Core.Items;
using Core.UIs;
using Core.UserData;
using UnityEngine;
using Xunit;

public class ItemTests : GameTest, IDisposable
{
    const int PowerUp = 1; // 500 coins

    // The buffs are the run's static state: every test starts and ends with none.
    public ItemTests()
    {
        Buff.ResetBuff();
    }

    void IDisposable.Dispose()
    {
        Buff.ResetBuff();
        Stage.PlayerBlocks = null;
        Game.Score.SetValue(0);
        Dispose();
    }

    // The pre-stage item shop as the world panel opens it, slid in, with its carry slot chosen (as
    // the slot's toggle does) and an item picked.
    static ItemShopPanel OpenItemShop(int item)
    {
        ShopScene.Boot();
        ItemShopPanel panel = (ItemShopPanel)UI.Create(40, true);
        Engine.Run(90);
        Engine.FindComponents<CarrySlot>().Single(c => c.gameObject.activeInHierarchy).selectThis();
        Engine.FindComponents<ItemSlot>().Where(s => s.gameObject.activeInHierarchy).ElementAt(item).SelectThis();
        return panel;
    }

    [Fact]
    public void ItemShopBuysIntoTheCarrySlotThenPlays()
    {
        ItemShopPanel panel = OpenItemShop(PowerUp);
        Assert.Equal(4, Engine.FindComponents<ItemSlot>().Count(s => s.gameObject.activeInHierarchy));
        Assert.Equal("Power Up", panel.detailName.text);
        ShopScene.Balance(600, 0);
        panel.BuyItem();
        Assert.Equal(100, Game.Gold.GetValue());
        Assert.Equal("1", Shop.GetBoughtItem(0));
        Assert.True(panel.itemReady.activeSelf);
        Assert.True(Engine.FindComponents<CarrySlot>().Single(c => c.gameObject.activeInHierarchy).showImage.gameObject.activeSelf);
        Assert.Contains("SendEvent item, Power Up, , 0", TrackerController.Sent);
        panel.SetRestart();
        Assert.False(panel.menuBut.activeSelf);
        panel.Play();
        Engine.Run(61);
        Assert.True(panel == null);
    }

    // Short of gold, Yes opens the coin tab over the item shop; over a held item, Yes replaces it.
    [Fact]
    public void ItemShopAsksWhenShortOrReplacing()
    {
        ItemShopPanel panel = OpenItemShop(PowerUp);
        ShopScene.Balance(499, 0);
        panel.BuyItem();
        Game.curDialog.RunYes();
        Engine.Step();
        Assert.Equal(2, Game.shopUI.select);
        Assert.True(Game.shopUI.inside);
        Assert.Equal("-", Shop.GetBoughtItem(0));
        ShopScene.Balance(1000, 0);
        panel.BuyItem(); // into the empty slot at once
        panel.BuyItem(); // over the held item: asks first
        Assert.Equal(500, Game.Gold.GetValue());
        Game.curDialog.RunYes();
        Assert.Equal(0, Game.Gold.GetValue());
    }

    [Fact]
    public void ShopChargesGoldAndSavesTheSlot()
    {
        Assert.Equal("-", Shop.GetBoughtItem(0));
        Assert.Equal("+", Shop.GetBoughtItem(1));
        ShopScene.Balance(299, 0);
        Assert.False(Shop.CanBuyItem(0));
        Assert.False(Shop.BuyItem(0, 0));
        Assert.Equal(299, Game.Gold.GetValue());
        ShopScene.Balance(300, 0);
        Assert.True(Shop.CanBuyItem(0));
        Assert.False(Shop.BuyItem(1, 0));
        Assert.True(Shop.BuyItem(0, 0));
        Assert.Equal(0, Game.Gold.GetValue());
        Assert.Equal("10", PlayerPrefs.GetString("BuyItem"));
        Shop.SetAllSlotEmpty();
        Assert.Equal("1-", PlayerPrefs.GetString("BuyItem"));
    }

    // The carried item at play: the coin bonus applies at once, the others on the item button.
    [Theory]
    [InlineData(0, 100, 0, 0, 0)]
    [InlineData(1, 0, 10, 0, 0)]
    [InlineData(2, 0, 0, 20, 0)]
    [InlineData(3, 0, 0, 0, 20)]
    public void CarriedItemTakesEffectInPlay(int item, int coinPercent, int powerup, int protection, int iceBlocks)
    {
        ShopScene.Boot();
        InGameCollection.PowerDown = new GameObject("PowerDown");
        InGameCollection.Protection = new GameObject("Protection");
        InGameCollection.IceWall = new GameObject("IceWall");
        ShopScene.Balance(500, 0);
        Shop.GetBoughtItem(0);
        Shop.BuyItem(0, item);
        Game.Mode = PlayMode.ENDLESS;
        PlayerPrefs.SetInt("Tutor", 5); // the first-run tutorial is done
        new Player(0, 1f);
        PlayPanel play = (PlayPanel)UI.Create(14, InGameCollection.MainUI.transform);
        play.StartGame();
        Engine.Run(10);
        play.runItem(0);
        Engine.Run(70);
        Assert.False(play.itemButton.interactable);
        int walls = Engine.FindComponents<BoxCollider2D>().Count(c => c.gameObject.name == "left" || c.gameObject.name == "right");
        Assert.Equal(new[] { coinPercent, powerup, protection, iceBlocks },
            new[] { Buff.AddCoinPercent.GetValue(), Buff.PowerupBuff.GetValue(), Buff.ProtectionBuff.GetValue(), walls });
    }

    // Buffs count down in floors passed; the events hear what remains, and each end undoes its
    // effect on the player.
    [Fact]
    public void BuffsCountDownByFloorsAndEnd()
    {
        ShopScene.Boot();
        InGameCollection.PowerDown = new GameObject("PowerDown");
        InGameCollection.Protection = new GameObject("Protection");
        new Player(0, 1f);
        GameObject player = Stage.PlayerBlocks.obj;
        var heard = new List<int>();
        Buff.AddPowerupBuff(10);
        Buff.ItemPowerupEvent += heard.Add;
        Buff.AddProtectionBuff(20);
        Buff.BuffTimeRunning(0);
        Buff.BuffTimeRunning(4);
        Assert.Equal(new[] { 6, 16 }, new[] { Buff.PowerupBuff.GetValue(), Buff.ProtectionBuff.GetValue() });
        Assert.True(player.GetComponent<Collider2D>().isTrigger);
        Buff.BuffTimeRunning(6);
        Assert.Equal(new[] { 6, 0 }, heard);
        Assert.False(player.GetComponent<Collider2D>().isTrigger);
        Assert.False(Buff.GetCharPowerDown());
        Assert.True(Buff.GetCharImmune());
        Buff.BuffTimeRunning(16);
        Assert.False(Buff.GetCharImmune());
        // Revive: falls through for its floors, then two floors immune with x frozen.
        Buff.AddReviveBuff(3);
        Assert.True(Buff.GetCharPowerDown());
        Buff.BuffTimeRunning(3);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX, player.GetComponent<Rigidbody2D>().constraints);
        Buff.BuffTimeRunning(1);
        Assert.True(Buff.GetCharImmune());
        Buff.BuffTimeRunning(1);
        Assert.Equal(RigidbodyConstraints2D.None, player.GetComponent<Rigidbody2D>().constraints);
        Assert.False(Buff.GetCharImmune());
    }

    [Theory]
    [InlineData(0, 151)]
    [InlineData(100, 302)]
    public void StageCoinsCountTheCoinBuff(int percent, int gold)
    {
        Buff.AddCoinPercent.SetValue(percent);
        Game.Score.SetValue(151);
        Game.ApplyNonEndlessScore(false);
        Assert.Equal(0, Game.Gold.GetValue());
        Game.ApplyNonEndlessScore(true);
        Assert.Equal(gold, Game.Gold.GetValue());
    }
}
