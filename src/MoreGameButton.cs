/*
 * Opens an app-store publisher search through Application.OpenURL, then plays the button click
 * sound.
 */
using Core.UIs;
using UnityEngine;

public class MoreGameButton : BaseUI {

	public void MoreGame()
    {
        Application.OpenURL("market://search?q=pub:SampleStudio");

        Core.MusicAndSound.RunButtonFX();
    }

}
