/*
 * RemoveAds plays the shared button sound effect and nothing else.
 */
using Core;
using static Core.InGameCollection;
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class RemoveAdsButton : BaseUI {

    public void RemoveAds()
    {
        MusicAndSound.RunButtonFX();
    }
}
