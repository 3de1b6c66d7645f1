/*
 * Opens settings through a fade: WaitDestroy runs on the fade's change event, destroying the
 * current UI and switching state to SETTING.
 */
using Core;
using static Core.InGameCollection;
using Core.UIs;
using UnityEngine;

public class SettingButton : BaseUI {

    public void CallSettingPanel()
    {
        MusicAndSound.RunButtonFX();
        Game.black.FadeChange += WaitDestroy;
        Game.black.SetFade(Core.UIs.UI.GetUIBG(ID.Setting));
    }
    public void WaitDestroy()
    {
        if (Game.curUI != null)
        {
            Game.curUI.Destroy();
        }
        Game.State = GameState.SETTING;
    }
}
