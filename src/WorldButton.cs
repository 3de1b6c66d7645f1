/*
 * Drives one world button on the world menu. Setting shows the world's image and locks the button
 * when the world is not unlocked. The other handlers drive the unlock panel, selection animations
 * and world play. PlayThisWorld hands off to WaitDestroy through the black panel's fade.
 */
using Core.UIs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldButton : BaseUI
{
    int thisWorld;
    public Image changeImage;
    public Image c0, c1, c2;

    public GameObject locked;

    public Button thisBut;

    public Animator anim, unlock;

    public void Setting(int world)
    {
        thisWorld = world;
        // World numbers start at 1, so world 1 uses image index 0.
        changeImage.sprite = Core.InGameCollection.allWorldImages[world - 1];

        if (!Core.Game.GetUnlockWorld(thisWorld))
        {
            thisBut.interactable = false;
            locked.SetActive(true);
        }
    }

    public void RunSelect()
    {
        anim.PlayInFixedTime("WorldButtonSelect", 0, 0);
        // -1 makes the world play panel skip its challenge-unlock animation on the next visit.
        Core.Game.tempStar4Unlock = -1;
    }

    public void PauseAnim()
    {
        anim.PlayInFixedTime("WorldButtonNotSelect", 0, 0);
    }

    public void ShowTypeCost()
    {
        if (Core.Game.MoveWorldMenu || (Core.Game.curOptionUI != null) || (Core.Game.curDialog != null))
        {
            return;
        }

        var panel = UI.Create(44, Core.Game.black.transform) as UnlockWorldPanel;
        var tutorString = Core.ConfigReader.GetLanguageConfig(new int[] { 9 })[0];
        panel.Setting(thisWorld, tutorString + "\n" + Core.ConfigReader.GetWorldName(thisWorld), thisBut, unlock);
    }

    public void PlayThisWorld()
    {
        if (Core.Game.MoveWorldMenu || (Core.Game.curOptionUI != null) || (Core.Game.curDialog != null))
        {
            return;
        }

        Core.MusicAndSound.RunButtonFX();
        Core.MusicAndSound.isMusicFadeOut = true;

        Core.Game.CurrentWorld = thisWorld;
        Core.Game.setWorldChoose(thisWorld);
        // WaitDestroy runs at the fade's switch, changing the theme and state and removing the
        // current UI.
        Core.Game.black.FadeChange += new BlackPanel.ChangeEvent(WaitDestroy);
        Core.Game.black.SetFade(UI.GetUIBG(UID.SelectWorld));
    }

    public void WaitDestroy()
    {
        Core.Game.SetTheme();
        Core.Game.State = Core.GameState.SELECT_WORLD;
        Core.Game.curUI.Destroy();
    }
}
