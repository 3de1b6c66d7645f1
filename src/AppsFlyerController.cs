/*
 * Keeps one persistent object that starts the AppsFlyer SDK in Awake and reports purchases to it.
 * The first instance survives scene loads and renames its object, because conversion-data
 * callbacks are addressed by object name and method name; any later copy destroys itself.
 * IAPSendEcommerce builds an af_purchase event from a completed transaction.
 */
using System.Collections.Generic;
using Pritaza;
using UnityEngine;

public class AppsFlyerController : MonoBehaviour
{
    static AppsFlyerController _Instance = null;
    const string NAME = "AppsFlyerController";

	public static AppsFlyerController GetInstance()
	{
		return _Instance;
	}

	protected void Awake()
	{
		if (_Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_Instance = this;
		// The SDK sends callbacks to the object by this name, so it must be set before
		// Initialization passes name to loadConversionData.
		name = NAME;
		Initialization();
	}
    void Initialization()
	{
		AppsFlyer.init(GameData.AppsFlyerSELDERIOKey);
		AppsFlyer.setAppID(GameData.BundleIdentifier);
		AppsFlyer.loadConversionData(name, "DidReceiveConversionData", "DidReceiveConversionDataWithError");
        AppsFlyer.trackAppLaunch();
	}

	protected void DidReceiveConversionData(string cvd)
	{
	}

	protected void DidReceiveConversionDataWithError(string cvd)
	{
	}

    public void IAPSendEcommerce(string transactionId, string productId, ProductDetails pd)
	{
        string productTitle = productId;
		// Without product details the event still goes out, using the product id as title, zero
		// revenue and currency n/a.
		double productPrice = 0.0;
		string productCurrency = "n/a";
		if (null != pd)
		{
            productTitle = pd.title;
            productPrice = pd.priceAmount;
            productCurrency = pd.currencyCode;
		}
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		eventValue.Add("af_transaction", transactionId);
		eventValue.Add("af_product", productId);
		eventValue.Add("af_title", productTitle);
		// Invariant culture keeps a dot separator, so 0.99 is sent as "0.99", never "0,99".
		eventValue.Add("af_revenue", productPrice.ToString(System.Globalization.CultureInfo.InvariantCulture));
		eventValue.Add("af_currency", productCurrency);
		eventValue.Add("af_quantity", "1");
		AppsFlyer.trackRichEvent("af_purchase", eventValue);
	}
}
