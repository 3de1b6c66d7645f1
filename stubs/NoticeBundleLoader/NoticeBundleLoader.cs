// Stand-in for the news bundle loader (NoticeBundleLoader): there is no news server, so Setup
// reports no news (null names) and LoadBundle loads nothing (null).
using System;

public class NoticeBundleLoader
{
    public static NoticeBundleLoader New(string baseUrl)
    {
        return new NoticeBundleLoader();
    }

    public void Setup(Action<string[]> onAssetNames)
    {
        onAssetNames(null);
    }

    public void LoadBundle(string assetName, string bundle, Action<UnityEngine.Object> onLoaded)
    {
        onLoaded(null);
    }
}
