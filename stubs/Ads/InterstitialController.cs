// Stand-in for the interstitial ad SDK (InterstitialController): no ad is shown. Each call goes on
// as after a closed ad: it restores the time scale that AdsSetting paused and starts the black fade
// with the image (and sprite) given, whose FadeChange the callers wait for.
using UnityEngine;
using UnityEngine.UI;

public class InterstitialController
{
    static InterstitialController instance = new InterstitialController();

    public static InterstitialController GetInstance()
    {
        return instance;
    }

    // The ad call gets no image, so the fade keeps the panel's current one.
    public void DoShowAds()
    {
        RunNext(true);
    }

    public void RunNext(bool fade)
    {
        Time.timeScale = 1;
        Core.Game.black.SetFade();
    }

    public void RunNext(bool fade, Image refImage)
    {
        Time.timeScale = 1;
        Core.Game.black.SetFade(refImage);
    }

    public void RunNext(bool fade, Image refImage, Sprite sp)
    {
        Time.timeScale = 1;
        Core.Game.black.SetFade(refImage, sp);
    }

    public void RunNext(Image refImage)
    {
        RunNext(true, refImage);
    }
}
