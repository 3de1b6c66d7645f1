/*
 * A modal that unlocks one world for coins or gems; Setting must run after creation. ByCoin and
 * ByGem check the balance, then open a dialog that either confirms the unlock or opens the shop on
 * the matching tab. On a successful unlock the caller's world button is enabled, its animator
 * plays "UnlockWorld" and the panel destroys itself, which hides the black overlay.
 */
using UnityEngine;
using System.Collections;
using Core;
using Core.UIs;
using UnityEngine.UI;

public class UnlockWorldPanel : BaseUI {
	private int world;
	public Text coinText;
	public Text gemText;
	public Text unlockText;
	private Button OwnBut;
	private Animator unlock;
	public Image BGImage;
	/// <summary>
	/// Replaces any other option panel so only one is open, shows the black overlay and, after 0.1
	/// s, dims the background to half-transparent black.
	/// </summary>
	void Awake() {
		isMain = false;
		if ( Game.curOptionUI != null )
			Game.curOptionUI.Destroy();
		Game.curOptionUI = this;
		StartCoroutine( WaitFrame() );
		Game.black.gameObject.SetActive( true );
	}

	/// <summary>
	/// The world number, button and animator stored here are what the purchase handlers use later.
	/// </summary>
	public void Setting( int w, string text, Button thisBut, Animator setUnlock ) {
		world = w;
		coinText.text = Game.GetUnlockWorldCoinCost( w ).ToString( "N0" );
		gemText.text = Game.GetUnlockWorldGemCost( w ).ToString( "N0" );
		unlockText.text = text;
		OwnBut = thisBut;
		unlock = setUnlock;
	}

	IEnumerator WaitFrame() {
		yield return new WaitForSeconds( 0.1f );
		BGImage.color = half;
	}

	private static Color half = new Color( 0.0f, 0.0f, 0.0f, 0.5f );

	public void ByCoin() {
		// Does nothing while the world menu is moving.
		if ( Game.MoveWorldMenu )
			return;
		
		MusicAndSound.RunButtonFX();
		long curCoin = ( long )Game.Gold.GetValue();
		DialogPanel dialog = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
		int coin = Game.GetUnlockWorldCoinCost( world );
		// With enough coins, Yes unlocks through BuyThisWorldByCoin; with too few, Yes opens the
		// shop, and only in that case is forceBlackClose turned off.
		if ( curCoin >= coin ) {
			string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 9, 12, 4 } );
			dialog.Setting( string.Format( languageText[ 2 ], "/coin" + coin ), languageText[ 0 ], languageText[ 1 ] );
			dialog.YesEvent += BuyThisWorldByCoin;
			dialog.NoEvent += CancelBuy;
		} else {
			string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 10, 12, 2 } );
			dialog.Setting( string.Format( languageText[ 2 ], "/coin" + coin ), languageText[ 0 ] + "/coin", languageText[ 1 ] );
			dialog.YesEvent += BuyGold;
			dialog.NoEvent += CancelBuy;
			dialog.forceBlackClose = false;
		}
	}

	public void ByGem() {
		if ( Game.MoveWorldMenu )
			return;
		
		MusicAndSound.RunButtonFX();
		long curGem = ( long )Game.Gem.GetValue();
		DialogPanel dialog = UI.Create( UID.Dialog, Game.black.transform ) as DialogPanel;
		int gem = Game.GetUnlockWorldGemCost( world );
		if ( curGem >= gem ) {
			string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 9, 12, 4 } );
			dialog.Setting( string.Format( languageText[ 2 ], "/gem"  + gem ), languageText[ 0 ], languageText[ 1 ] );
			dialog.YesEvent += BuyThisWorldByGem;
			dialog.NoEvent += CancelBuy;
		} else {
			string[] languageText = ConfigReader.GetLanguageConfig( new int[] { 10, 12, 2 } );
			dialog.Setting( string.Format( languageText[ 2 ], "/gem"  + gem ), languageText[ 0 ] + "/gem", languageText[ 1 ] );
			dialog.YesEvent += BuyGem;
			dialog.NoEvent += CancelBuy;
			dialog.forceBlackClose = false;
		}
	}

	/// <summary>
	/// Opens the shop under the black overlay on tab 2 with inside set, so gachapon animations
	/// bought there are parented to the overlay.
	/// </summary>
	public void BuyGold() {
		ShopPanel shop = UI.Create( InGameCollection.ID.Shop, Game.black.transform ) as ShopPanel;
		shop.select = 2;
		shop.inside = true;
	}

	public void BuyGem() {
		ShopPanel shop = UI.Create( InGameCollection.ID.Shop, Game.black.transform ) as ShopPanel;
		shop.select = 1;
		shop.inside = true;
	}
	
	public void BuyThisWorldByCoin() {
		// The unlock applies only if Game.SetWorldUnlockByCoin returns true; the gem version below
		// follows the same steps.
		if ( Game.SetWorldUnlockByCoin( world ) ) {
			OwnBut.interactable = true;
			unlock.enabled = true;
			unlock.Play( "UnlockWorld" );
			Destroy();
		}
	}
	
	public void BuyThisWorldByGem() {
		if ( Game.SetWorldUnlockByGem( world ) ) {
			OwnBut.interactable = true;
			unlock.enabled = true;
			unlock.Play( "UnlockWorld" );
			Destroy();
		}
	}
	
	public void CancelBuy() { }

	public override void Close() {
		Destroy();
	}

	public override void InDestroy() {
		Game.black.gameObject.SetActive( false );
	}
}
