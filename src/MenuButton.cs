/*
 * Returns from the current screen: from PLAY or RESULT to world selection, otherwise to the main
 * menu. It tears down overlays and, on the black fade, the current stage and UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.Items;
using Core.UIs;

public class MenuButton : BaseUI {
    public Sprite BackImage;
    public Button SelfButton;
	private void Awake() {
		isMain = false;
		if (Game.State == Core.GameState.SELECT_WORLD || Game.State == Core.GameState.SETTING)
        {
			// In these states the button shows the back image instead.
			SelfButton.image.sprite = BackImage;
        }
	}

	public void GotoMenu() {
		Time.timeScale = 1;
		MusicAndSound.RunButtonFX ();
		if (Core.Game.curOptionUI != null) {
			Core.Game.curOptionUI.Destroy();
		}
		if (Game.curPauseUI != null) {
			Game.curPauseUI.Destroy();
		}
		// The music fades out only when leaving world select, play or result.
		if (Game.State == Core.GameState.SELECT_WORLD || Game.State == GameState.PLAY || Game.State == GameState.RESULT) {
			MusicAndSound.isMusicFadeOut = true;
		}
        if (Core.Game.State == GameState.PLAY)
            Shop.SetAllSlotEmpty();
		Core.Game.black.FadeChange += new BlackPanel.ChangeEvent(WaitDestroy);
		// The target is chosen from the current state before Game.State is overwritten at the end,
		// so every state check must stay above that line.
		GameState setTarg = Game.State;
		Image temp = null;
		if (Game.State == Core.GameState.PLAY || Game.State == Core.GameState.RESULT) {
			setTarg = GameState.SELECT_WORLD;
			temp = UI.GetUIBG (UID.SelectWorld);
		} else {
			// Unused assets are unloaded only when heading to the main menu.
			Resources.UnloadUnusedAssets ();
			setTarg = GameState.MENU;
			temp = UI.GetUIBG (UID.Menu);
		}
		// Leaving the results screen goes through AdsSetting; every other path goes through
		// InterstitialController.
		if (Game.State == Core.GameState.RESULT) {
			AdsSetting.SetInterstitialAds (temp);
		} else {
			InterstitialController.GetInstance().RunNext (temp);
		}

		Game.State = setTarg;
	}
		
	private void WaitDestroy(){
        // Player blocks are destroyed only when their object still exists. The stage is then
        // cleared and the current UI destroyed.
        if (Core.UserData.Stage.PlayerBlocks != null && Core.UserData.Stage.PlayerBlocks.obj!= null)
        {
            Core.UserData.Stage.PlayerBlocks.Destroy();
            Core.UserData.Stage.PlayerBlocks = null;
        }
        Core.UserData.Stage.ClearStage(false);
        Core.Game.curUI.Destroy();
        
    }


}
