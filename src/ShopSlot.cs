/*
 * A shop entry that one of SetCoin, SetNoAds, SetGem, SetChar or SetGachapon sets up, and that
 * then acts on its buy button through SelectOrBuy. Each setter records the tab (type), the paying
 * currency (pType) and id, and SelectOrBuy reads them later. Gem and no-ads slots go straight to
 * the IAP controller. Other slots open a dialog whose Yes calls a confirm method or redirects to
 * another shop tab. The confirm methods re-check the balance before spending. A gachapon draw
 * spawns an animation, waits on a RealtimeCounter, then randomGacha grants a random character of
 * that rank and destroys the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Core;
using Core.UIs;
using Pritaza;

public class ShopSlot : BaseUI {
	/// <summary>
	/// -1 marks the no-ads entry: SetNoAds sets it, and SelectOrBuy sends a GEM-tab slot with id -1
	/// to the first non-consumable product instead of AllGems.
	/// </summary>
	public int id = -1;
	private StoreTab type;
	/// <summary>
	/// Button sprites by index as used here: 0 for the plain "Select" button, 1 for a gem price, 2
	/// for a coin price and 3 for the character in use.
	/// </summary>
	public Sprite[] ButtonTypeRef;
	/// <summary>
	/// Rank badges in C, B, A, S order; refGacha uses the same order for the draw animations.
	/// </summary>
	public Sprite[] CharRank;
	public Image cRank;
	public Image buyImage;
	public Image ItemImage;
	public Button BuyButton;
	public Button RestoreButton;
	public Text priceText;
	public Text oldPriceText;
	public Text ItemNameText;
	public Text ItemCostText;
	public Text ExtendText;
	public Text NotUseText;
	public ShopPanel shop;
	private CharData thisChar;
	public GameObject[] refGacha = new GameObject[0];
	/// <summary>
	/// Holds the coin or gem amount the slot grants, with any first-time bonus, but holds the
	/// gachapon id when set by SetGachapon.
	/// </summary>
	public EV_int AddValue = new EV_int(0);
	/// <summary>
	/// Currency the slot is paid with; on the character tab, NONE makes SelectOrBuy select the
	/// character instead of opening a purchase dialog.
	/// </summary>
	private ValueType pType;
	/// <summary>
	/// Draw animation kept from confirmGachaBuy until randomGacha destroys it after the wait.
	/// </summary>
	private GameObject gachaRunning;
	public void SetCoin( int setID ) {
		type = StoreTab.COIN;
		pType = ValueType.GEM;
		id = setID;
		// Gold rows are read as [0] coins granted, [1] gem cost before discount and [2] sprite
		// name under the shop item images folder.
		string[] goldData = ConfigReader.GetGoldData( id );
		int goldAmount = int.Parse( goldData[ 0 ] );
		int goldCost = int.Parse( goldData[ 1 ] );
		Sprite goldImage = Resources.Load<Sprite>( "Images/UIs/Shop/ItemImages/" + goldData[ 2 ] );
		AddValue.SetValue( goldAmount );
		ItemImage.gameObject.SetActive( true );
		NotUseText.gameObject.SetActive( false );
		// The discounted gem price uses integer math and truncates: cost 50 at 20% gives 50*80/100
		// = 40, and cost 33 at 10% gives 2970/100 = 29. SelectOrBuy and confirmCoinBuy repeat this
		// formula and must match it.
		priceText.text = Game.font.ConvertImageFont( "/gem" + ( goldCost * ( 100 - InGameCollection.CoinDiscountPercent ) / 100 ).ToString() );
		// With no discount the old price and banner are hidden; otherwise both are shown.
		if ( InGameCollection.CoinDiscountPercent == 0 ) {
			oldPriceText.gameObject.SetActive( false );
			ExtendText.gameObject.SetActive( false );
		} else {
			oldPriceText.gameObject.SetActive( true );
			ExtendText.gameObject.SetActive( true );
			oldPriceText.text = goldCost.ToString();
			ExtendText.text = InGameCollection.CoinDiscountPercent + "% Discount";
		}
		ItemImage.sprite = goldImage;
		// Sizes the image to the sprite texture's pixel size so each item shows at its native
		// size.
		ItemImage.rectTransform.sizeDelta = new Vector2( goldImage.texture.width, goldImage.texture.height );
		ItemNameText.gameObject.SetActive( false );
		ItemCostText.gameObject.SetActive( true );
		ItemCostText.text = Game.font.ConvertImageFont( "/coin" + goldAmount.ToString( "n0" ) );
	}
	public void SetNoAds( Sprite noadssprite ) {
		type = StoreTab.GEM;
		pType = ValueType.NONE;
		// Registers this slot as the shop's no-ads entry.
		shop.noadsSlot = this;
		id = -1;
		// The price text comes from the store product data rather than the config, so it is shown
		// as given.
		priceText.text = IAPObject.noAds.price;
		ItemNameText.text = "No Ads";
		ItemImage.gameObject.SetActive( true );
		oldPriceText.gameObject.SetActive( false );
		ExtendText.gameObject.SetActive( false );
		NotUseText.gameObject.SetActive( false );
		ItemImage.sprite = noadssprite;
		ItemImage.rectTransform.sizeDelta = new Vector2( noadssprite.textureRect.width, noadssprite.textureRect.height );
	}
	public void SetGem( int setID, bool firstTime ) {
		type = StoreTab.GEM;
		pType = ValueType.NONE;
		id = setID;
		int percentBonus = 100;
		int thisValue = ConfigReader.GetGemRecieve( id );
		ValueData thisData = InGameCollection.AllGems[ id ];
		priceText.text = thisData.price;
		// A first purchase doubles the amount because percentBonus is 100: a base of 500 gives 500
		// + 500*100/100 = 1000, and otherwise stays 500.
		int total = thisValue + ( firstTime ? thisValue * percentBonus / 100 : 0 );
		AddValue.SetValue( total );
		ItemImage.gameObject.SetActive( true );
		if ( firstTime ) {
			oldPriceText.gameObject.SetActive( false );
			ExtendText.text = "+" + percentBonus + "% Bonus!";
			// The base amount, without the bonus, goes into NotUseText.
			NotUseText.text = thisValue.ToString( "n0" );
		} else {
			oldPriceText.gameObject.SetActive( false );
			ExtendText.gameObject.SetActive( false );
			NotUseText.gameObject.SetActive( false );
		}
		ItemImage.sprite = thisData.item;
		ItemImage.rectTransform.sizeDelta = new Vector2( thisData.item.texture.width, thisData.item.texture.height );
		ItemNameText.gameObject.SetActive( false );
		ItemCostText.gameObject.SetActive( true );
		ItemCostText.text = Game.font.ConvertImageFont( "/gem" + total.ToString( "n0" ) );
	}
	public void SetChar( int setID, int state, CharData setChar, string cName, ValueType priceType, long itemPrice, string rank ) {
		type = StoreTab.CHAR;
		pType = priceType;
		id = setID;
		thisChar = setChar;
		ItemImage.sprite = thisChar.item;
		ItemImage.rectTransform.sizeDelta = new Vector2( thisChar.item.texture.width, thisChar.item.texture.height );
		cRank.gameObject.SetActive( true );
		// A rank other than C, B, A or S leaves the badge sprite as it was.
		switch ( rank ) {
		case "C":
			cRank.sprite = CharRank[ 0 ];
			break;
		case "B":
			cRank.sprite = CharRank[ 1 ];
			break;
		case "A":
			cRank.sprite = CharRank[ 2 ];
			break;
		case "S":
			cRank.sprite = CharRank[ 3 ];
			break;
		}
		cRank.rectTransform.sizeDelta = new Vector2( cRank.sprite.textureRect.width, cRank.sprite.textureRect.height );
		ItemNameText.text = cName;
		oldPriceText.gameObject.SetActive( false );
		ExtendText.gameObject.SetActive( false );
		NotUseText.gameObject.SetActive( false );
		// State 0 shows the price on a coin or gem button; any other state centres the label and
		// shows the select or in-use button.
		if ( state == 0 ) {
			switch ( priceType ) {
			case ValueType.COIN:
				priceText.text = Game.font.ConvertImageFont( "/coin" + itemPrice.ToString( "n0" ) );
				buyImage.sprite = ButtonTypeRef[ 2 ];
				break;
			case ValueType.GEM:
				priceText.text = Game.font.ConvertImageFont( "/gem" + itemPrice.ToString( "n0" ) );
				buyImage.sprite = ButtonTypeRef[ 1 ];
				break;
			}
		} else {
			priceText.transform.localPosition = Vector2.zero;
			CheckSelectChar();
		}
	}
	public void CheckSelectChar() {
		// Compares this slot's id with the character in use; call it again after a selection or
		// purchase so the button matches.
		if ( id == Game.useCharID ) {
			buyImage.sprite = ButtonTypeRef[ 3 ];
			buyImage.rectTransform.sizeDelta = new Vector2( buyImage.sprite.textureRect.width, buyImage.sprite.textureRect.height );
			priceText.text = string.Empty;
		} else {
			buyImage.sprite = ButtonTypeRef[ 0 ];
			buyImage.rectTransform.sizeDelta = new Vector2( buyImage.sprite.textureRect.width, buyImage.sprite.textureRect.height );
			priceText.text = "Select";
		}
	}
	public void SetGachapon( int setID, ValueType priceType, bool canBuy ) {
		type = StoreTab.GACHAPON;
		pType = priceType;
		id = setID;
		// Gachapon rows are read as [0] name, [1] coin price, [2] gem price, [3] rank letter used
		// by confirmGachaBuy and [4] sprite name.
		string[] data = ConfigReader.GetGachaponData( id );
		ItemNameText.text = data[ 0 ];
		int value = 0;
		if ( priceType == ValueType.COIN ) {
			buyImage.sprite = ButtonTypeRef[ 2 ];
			value = int.Parse( data[ 1 ] );
			priceText.text = Game.font.ConvertImageFont( "/coin" + value.ToString( "N0" ) );
		} else if ( priceType == ValueType.GEM ) {
			buyImage.sprite = ButtonTypeRef[ 1 ];
			value = int.Parse( data[ 2 ] );
			priceText.text = Game.font.ConvertImageFont( "/gem" + value.ToString( "N0" ) );
		}
		Sprite gachaponImage = Resources.Load<Sprite>( "Images/UIs/Shop/ItemImages/" + data[ 4 ] );
		AddValue.SetValue( setID );
		ItemImage.gameObject.SetActive( true );
		NotUseText.gameObject.SetActive( false );
		oldPriceText.gameObject.SetActive( false );
		ExtendText.gameObject.SetActive( false );
		ItemImage.sprite = gachaponImage;
		ItemImage.rectTransform.sizeDelta = new Vector2( gachaponImage.texture.width, gachaponImage.texture.height );
		// canBuy only controls whether the button can be pressed; SelectOrBuy and confirmGachaBuy
		// still check the balance themselves.
		BuyButton.interactable = canBuy;
	}
	/// <summary>
	/// Dispatches on the tab and currency from the last setter, so one of the Set methods must run
	/// first.
	/// </summary>
	public void SelectOrBuy() {
		switch ( type ) {
		case StoreTab.CHAR:
			switch ( pType ) {
			case ValueType.NONE:
				// An owned character is selected, the character tab is reloaded with RunToggle(0,
				// true), and then Game.Change4Char is called.
				Game.SelectChar( id );
				shop.RunToggle( 0, true );
				Game.Change4Char();
				break;
			case ValueType.COIN:
				// The dialog is parented under the black overlay; forceBlackClose is turned off
				// only when that overlay was already active before the dialog was created.
				DialogPanel dBuyChar2 = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
				if ( Game.black.gameObject.activeSelf )
					dBuyChar2.forceBlackClose = false;
				string[] charConfigC = ConfigReader.GetCharConfig( thisChar.id, new string[] { "price", ConfigReader.GetLanguageSelect.ToString() } );
				int thisCharCoinC = int.Parse( charConfigC[ 0 ] );
				string thisCharNameC = charConfigC[ 1 ];
				// If the character is affordable, Yes calls confirmCharBuy; otherwise the Yes
				// label gets a coin icon tag and Yes switches to the coin tab.
				if ( Game.CheckCanBuyChar( id, pType ) ) {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 11, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/coin" + thisCharCoinC.ToString( "n0" ), thisCharNameC );
					dBuyChar2.Setting( dialogText, languageText[ 1 ], languageText[ 2 ] );
					dBuyChar2.YesEvent += confirmCharBuy;
					dBuyChar2.NoEvent += cancel;				
				} else {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 10, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/coin" + thisCharCoinC.ToString( "n0" ), thisCharNameC );
					dBuyChar2.Setting( dialogText, languageText[ 1 ] + "/coin", languageText[ 2 ] );
					dBuyChar2.YesEvent += gotoCoinShop;
					dBuyChar2.NoEvent += cancel;
				}
				break;
			case ValueType.GEM:
				DialogPanel dBuyChar1 = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
				if ( Game.black.gameObject.activeSelf )
					dBuyChar1.forceBlackClose = false;
				// Gem prices come from the "gem" column; the format arguments are the price with
				// its icon tag and the localized name.
				string[] charConfigG = ConfigReader.GetCharConfig( thisChar.id, new string[] { "gem", ConfigReader.GetLanguageSelect.ToString() } );
				int thisCharG = int.Parse( charConfigG[ 0 ] );
				string thisCharName = charConfigG[ 1 ];
				if ( Game.CheckCanBuyChar( id, pType ) ) {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 11, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/gem" + thisCharG, thisCharName );
					dBuyChar1.Setting( dialogText, languageText[ 1 ], languageText[ 2 ] );
					dBuyChar1.YesEvent += confirmCharBuy;
					dBuyChar1.NoEvent += cancel;
				} else {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 10, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/gem" + thisCharG, thisCharName );
					dBuyChar1.Setting( dialogText, languageText[ 1 ] + "/gem", languageText[ 2 ] );
					dBuyChar1.YesEvent += gotoGemShop;
					dBuyChar1.NoEvent += cancel;
				}
				break;
			}
			break;
		case StoreTab.GEM:
			RemoteIAPController checkIAP = RemoteIAPController.GetInstance();
			if ( id != -1 ) {
				ValueData thisGem = InGameCollection.AllGems[ id ];
				// The purchase starts only when the IAP controller exists and reports ready;
				// otherwise pressing the button does nothing.
				if ( checkIAP != null && checkIAP.IsReady() )
					checkIAP.PurchaseAndTracker( thisGem.productID );
			} else {
				if ( checkIAP != null && checkIAP.IsReady() )
					checkIAP.PurchaseAndTracker( GameData.IAPNonConsumableProductsID[ 0 ] );
			}
			break;
		case StoreTab.COIN:
			DialogPanel dBuyCoin = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
			if ( Game.black.gameObject.activeSelf )
				dBuyCoin.forceBlackClose = false;
			string[] goldData = ConfigReader.GetGoldData( id );
			// Uses the same discounted price as SetCoin, compared with the gem balance to choose
			// the confirm dialog or the redirect dialog.
			int goldCost = int.Parse( goldData[ 1 ] ) * ( 100 - InGameCollection.CoinDiscountPercent ) / 100;
			string goldAmount = int.Parse( goldData[ 0 ] ).ToString( "n0" );
			if ( Game.Gem.GetValue() >= goldCost ) {
				string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 11, 12 } );
				string dialogText = string.Format( languageText[ 0 ], "/gem" + goldCost, "/coin" + goldAmount );
				dBuyCoin.Setting( dialogText, languageText[ 1 ], languageText[ 2 ] );
				dBuyCoin.YesEvent += confirmCoinBuy;
				dBuyCoin.NoEvent += cancel;
			} else {
				string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 10, 12 } );
				string dialogText = string.Format( languageText[ 0 ], "/gem" + goldCost, "/coin" + goldAmount );
				dBuyCoin.Setting( dialogText, languageText[ 1 ] + "/gem", languageText[ 2 ] );
				dBuyCoin.YesEvent += gotoGemShop;
				dBuyCoin.NoEvent += cancel;
			}
			break;
		case StoreTab.GACHAPON:
			switch ( pType ) {
			case ValueType.COIN:
				DialogPanel dBuyGacha1 = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
				if ( Game.black.gameObject.activeSelf )
					dBuyGacha1.forceBlackClose = false;
				string[] data1 = ConfigReader.GetGachaponData( id );
				double curCoin = Game.Gold.GetValue();
				string gachaName = data1[ 0 ];
				int thisGachaCoin = int.Parse( data1[ 1 ] );
				// Coins are compared against the row's coin price; the gem branch below does the
				// same with column [2] and the gem balance.
				if ( curCoin >= thisGachaCoin ) {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 11, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/coin" + thisGachaCoin.ToString( "n0" ), gachaName );
					dBuyGacha1.Setting( dialogText, languageText[ 1 ], languageText[ 2 ] );
					dBuyGacha1.YesEvent += confirmGachaBuy;
					dBuyGacha1.NoEvent += cancel;
				} else {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 10, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/coin" + thisGachaCoin.ToString( "n0" ), gachaName );
					dBuyGacha1.Setting( dialogText, languageText[ 1 ] + "/coin", languageText[ 2 ] );
					dBuyGacha1.YesEvent += gotoCoinShop;
					dBuyGacha1.NoEvent += cancel;
				}
				break;
			case ValueType.GEM:
				DialogPanel dBuyGacha2 = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
				if ( Game.black.gameObject.activeSelf )
					dBuyGacha2.forceBlackClose = false;
				string[] data2 = ConfigReader.GetGachaponData( id );
				double curGem = Game.Gem.GetValue();
				string gachaName2 = data2[ 0 ];
				int thisGachaGem = int.Parse( data2[ 2 ] );
				if ( curGem >= thisGachaGem ) {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 11, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/gem" + thisGachaGem, gachaName2 );
					dBuyGacha2.Setting( dialogText, languageText[ 1 ], languageText[ 2 ] );
					dBuyGacha2.YesEvent += confirmGachaBuy;
					dBuyGacha2.NoEvent += cancel;
				} else {
					string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 16, 10, 12 } );
					string dialogText = string.Format( languageText[ 0 ], "/gem" + thisGachaGem, gachaName2 );
					dBuyGacha2.Setting( dialogText, languageText[ 1 ] + "/gem", languageText[ 2 ] );
					dBuyGacha2.YesEvent += gotoGemShop;
					dBuyGacha2.NoEvent += cancel;
				}
				break;
			}
			break;
		}
	}
	/// <summary>
	/// Redirect used when coins are short: shows shop tab 2.
	/// </summary>
	void gotoCoinShop() {
		shop.RunToggle( 2 );
	}
	
	/// <summary>
	/// Redirect used when gems are short: shows shop tab 1.
	/// </summary>
	void gotoGemShop() {
		shop.RunToggle( 1 );
	}
	
	/// <summary>
	/// Game.AddNewChar reports success; only then is the button refreshed and the character tab
	/// reloaded.
	/// </summary>
	void confirmCharBuy() {
		if ( Game.AddNewChar( id, pType ) ) {
			CheckSelectChar();
			shop.RunToggle( 0, true );
		}
	}

	/// <summary>
	/// Re-reads the row and re-checks the gem balance at confirm time, because the balance can
	/// change while the dialog is open. On success coins are added, gems are deducted and a tracker
	/// event tagged with the id is sent.
	/// </summary>
	void confirmCoinBuy() {
		string[] data = ConfigReader.GetGoldData( id );
		int goldAmount = int.Parse( data[ 0 ] );
		int goldCost = int.Parse( data[ 1 ] ) * ( 100 - InGameCollection.CoinDiscountPercent ) / 100;
		if ( Game.Gem.GetValue() >= goldCost ) {
			Game.AddGold( goldAmount );
			Game.AddGem( -goldCost );
			TrackerController.SendEvent( "coin", "purchased_coin" + id, string.Empty, 0 );
		}
	}

	/// <summary>
	/// The coin and gem branches differ only in price column, balance and tracker label. Each
	/// re-checks the balance, deducts the price, spawns the animation for the row's rank and
	/// schedules randomGacha.
	/// </summary>
	void confirmGachaBuy() {
		switch ( pType ) {
		case ValueType.COIN:
			string[] data1 = ConfigReader.GetGachaponData( id );
			double curCoin = Game.Gold.GetValue();
			string gachaName = data1[ 0 ];
			int thisGachaCoin = int.Parse( data1[ 1 ] );
			if ( curCoin >= thisGachaCoin ) {
				Game.AddGold( -thisGachaCoin );
				string gachaLev = data1[ 3 ];

                TrackerController.SendEvent( "shop", "avatar", "Gachapon_" + gachaLev + "_coin", 0 );				
				switch ( gachaLev ) {
				case "C":
					gachaRunning = Object.Instantiate( refGacha[ 0 ] );
					break;
				case "B":
					gachaRunning = Object.Instantiate( refGacha[ 1 ] );
					break;
				case "A":
					gachaRunning = Object.Instantiate( refGacha[ 2 ] );
					break;
				case "S":
					gachaRunning = Object.Instantiate( refGacha[ 3 ] );
					break;
				}
				// When the shop was opened inside another panel, the animation goes under the
				// black overlay; otherwise it goes under the splash UI.
				if ( shop.inside ) {
					gachaRunning.transform.SetParent( Game.black.transform );
				} else {
					gachaRunning.transform.SetParent( InGameCollection.SplashUI.transform );
				}
				// SetParent keeps world position by default, so local position and scale are reset
				// to centre the animation at unit scale in its new parent.
				gachaRunning.transform.localPosition = Vector3.zero;
				gachaRunning.transform.localScale = Vector3.one;
				RealtimeCounter rt2 = new RealtimeCounter();
				rt2.FinishTime += randomGacha;
				// After 3.733 seconds the counter calls randomGacha with the rank letter as its
				// argument.
				rt2.Wait( 3.733f, gachaLev );
			}
			break;
		case ValueType.GEM:
			string[] data2 = ConfigReader.GetGachaponData( id );
			double curGem = Game.Gem.GetValue();
			string gachaName2 = data2[ 0 ];
			int thisGachaGem = int.Parse( data2[ 2 ] );
			if ( curGem >= thisGachaGem ) {
				Game.AddGem( -thisGachaGem );
				string gachaLev = data2[ 3 ];
                TrackerController.SendEvent( "shop", "avatar", "Gachapon_" + gachaLev + "_gold", 0 );
                
				switch ( gachaLev ) {
				case "C":
					gachaRunning = Object.Instantiate( refGacha[ 0 ] );
					break;
				case "B":
					gachaRunning = Object.Instantiate( refGacha[ 1 ] );
					break;
				case "A":
					gachaRunning = Object.Instantiate( refGacha[ 2 ] );
					break;
				case "S":
					gachaRunning = Object.Instantiate( refGacha[ 3 ] );
					break;
				}
				if ( shop.inside ) {
					gachaRunning.transform.SetParent( Game.black.transform );
				} else {
					gachaRunning.transform.SetParent( InGameCollection.SplashUI.transform );
				}
				gachaRunning.transform.localPosition = Vector3.zero;
				gachaRunning.transform.localScale = Vector3.one;
				RealtimeCounter rt1 = new RealtimeCounter();
				rt1.FinishTime += randomGacha;
				rt1.Wait( 3.733f, gachaLev );
			}
			break;
		}
	}
	/// <summary>
	/// Picks uniformly from the shop's pool for the rank: integer Random.Range excludes the
	/// maximum, so a pool of 4 gives index 0 to 3, and the pool must not be empty. The drawn code
	/// is both the index into GetAllCharData and the id that is granted.
	/// </summary>
	private void randomGacha( object r ) {
		string gacha = r.ToString();
		int poolIndex = Random.Range( 0, shop.gachaRankTotal[ gacha ].Count );
		int charCode = shop.gachaRankTotal[ gacha ][ poolIndex ];
		List<CharData> allData = ConfigReader.GetAllCharData();
		// The result panel goes under the black overlay when that overlay is active; otherwise it
		// is created through the other UI.Create overload.
		if ( Game.black.gameObject.activeSelf ) {
			GachaponResult resultPanel = UI.Create( 45, Game.black.transform ) as GachaponResult;
			resultPanel.Setting( allData[ charCode ] );
		} else {
			GachaponResult resultPanel = UI.Create( 45, true ) as GachaponResult;
			resultPanel.Setting( allData[ charCode ] );
		}
		// The character is granted with NONE as currency, so nothing is charged here; then the
		// animation is destroyed and tab 3 is reloaded.
		Game.AddNewChar( charCode, ValueType.NONE );
		Destroy( gachaRunning );
		shop.RunToggle( 3, true );
	}
	/// <summary>
	/// No-button handler; it adds nothing to what the dialog itself does.
	/// </summary>
	private void cancel() { }
	
	public void Restore() {
		// Hands purchase restore to the IAP singleton's instance.
		RemoteIap_v4.instance.Restore();
	}
}
