using System.Linq;
using Core;
using UnityEngine;
using Xunit;

// The overlay's switch and lines are the process's own: each test puts them back off and empty.
public class DebugTests : GameTest, System.IDisposable
{
    public new void Dispose()
    {
        base.Dispose();
        InGameCollection.enableDebuger = false;
        InGameCollection.StrDebuger.Clear();
    }

    // Messages are dropped until the overlay is up; then it shows the ten latest, one a
    // line, on the main camera, until it is destroyed.
    [Fact]
    public void OverlayShowsTheTenLatestMessages()
    {
        InGameCollection.SetDebug("before");
        Assert.Empty(InGameCollection.StrDebuger);

        DebugSetting template = Scene.Prefab<DebugSetting>("Debug");
        template.gameObject.AddComponent<Canvas>();
        DebugSetting overlay = Object.Instantiate(template.gameObject).GetComponent<DebugSetting>();
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        for (int i = 1; i <= 12; i++)
            InGameCollection.SetDebug("m" + i);
        Engine.Step();

        Assert.Equal(string.Concat(Enumerable.Range(3, 10).Select(i => "m" + i + "\n")), overlay.t.text);
        Assert.Same(cam, overlay.GetComponent<Canvas>().worldCamera);

        // Once the overlay is gone, messages no longer reach it.
        string shown = overlay.t.text;
        Object.Destroy(overlay.gameObject);
        Engine.Step();
        InGameCollection.SetDebug("m13");
        Assert.Equal(shown, overlay.t.text);
    }
}
