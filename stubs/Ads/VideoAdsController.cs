// Stand-in for the rewarded video ad SDK (VideoAdsController): no ad is ever ready, so none is shown.

public class VideoAdsController
{
    static VideoAdsController instance = new VideoAdsController();

    public static VideoAdsController GetInstance()
    {
        return instance;
    }

    public void SetGameUserAndServerId(string userId, int serverId)
    {
    }

    public bool IsReady()
    {
        return false;
    }

    public void ShowVideoAds()
    {
    }
}
