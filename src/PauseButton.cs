/*
 * Shows the pause overlay with a click sound, but ignores taps while Stage.outOfStage is set.
 */
using Core;
using Core.UIs;
using UnityEngine;

public class PauseButton : BaseUI
{
    public PlayPanel pp;

    public GameObject pause;

    public void CallPausePanel()
    {
        if (Core.UserData.Stage.outOfStage)
            return;

        MusicAndSound.RunButtonFX();
        pause.SetActive(true);
    }
}
