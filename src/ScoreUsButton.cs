/*
 * RateUs opens the game's store listing through Application.OpenURL and plays the button sound.
 */
using Core;
using static Core.InGameCollection;
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUsButton : BaseUI {

    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.selderio.star");
        MusicAndSound.RunButtonFX();
    }
}
