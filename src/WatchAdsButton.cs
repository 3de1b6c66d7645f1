/*
 * Plays the button sound and shows a video ad only when the ad controller reports one ready.
 */
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class WatchAdsButton : BaseUI
{
    public void WatchAds()
    {
        Core.MusicAndSound.RunButtonFX();

        VideoAdsController adController = VideoAdsController.GetInstance();
        if (adController.IsReady())
        {
            Debug.Log("rdy");
            adController.ShowVideoAds();
        }
        Debug.Log("aaaaa");
    }
}
