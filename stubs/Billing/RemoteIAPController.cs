// Stand-in for the store SDK's billing controller (RemoteIAPController): the store is ready, lists
// the gem packs of GemConfig and the no-ads product with no price, nothing is bought and a purchase
// never completes. Only MarkPurchased, which the game never calls, marks a product bought.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;

public class RemoteIAPController
{
    static RemoteIAPController instance;

    // Set by ConfigReader.GetGemShopData to the number of gem packs.
    public int total;

    HashSet<string> purchased = new HashSet<string>();

    public static RemoteIAPController GetInstance()
    {
        if (instance == null)
        {
            instance = new RemoteIAPController();
            instance.LoadProducts();
        }
        return instance;
    }

    void LoadProducts()
    {
        IEnumerator packs = ConfigReader.GetGemShopData(this);
        while (packs.MoveNext())
        {
            string[] pack = (string[])packs.Current;
            ValueData gem = new ValueData();
            gem.isOnline = true;
            gem.productID = pack[0];
            gem.price = string.Empty;
            gem.item = Resources.Load<Sprite>("Images/UIs/Shop/ItemImages/" + pack[1]);
            InGameCollection.AllGems.Add(gem);
        }
        IAPObject.noAds = new ProductDetails();
        IAPObject.noAds.price = string.Empty;
    }

    public bool IsReady()
    {
        return true;
    }

    public bool IsPurchased(string productId)
    {
        return purchased.Contains(productId);
    }

    public void PurchaseAndTracker(string productId)
    {
    }

    public void MarkPurchased(string productId)
    {
        purchased.Add(productId);
    }
}
