using System.Linq;
using Core;
using UnityEngine;
using Xunit;

public class CaptureTests : GameTest
{
    // The share card: registers itself and hides; set up for a stage, it shows the score and the
    // stars, renders once at the end of the frame and hides again.
    [Fact]
    public void CaptureCardRendersTheStageResult()
    {
        CaptureComponent template = Scene.Prefab<CaptureComponent>("Capture");
        foreach (GameObject star in template.Stars)
            star.SetActive(false);
        CaptureComponent card = Object.Instantiate(template.gameObject).GetComponent<CaptureComponent>();
        Engine.Step();
        Assert.Same(card, InGameCollection.capture);
        Assert.False(card.gameObject.activeSelf);
        Assert.Equal(new[] { 720, 1280 }, new[] { card.capture.width, card.capture.height });
        card.SetStoryMode(new Texture2D(), 12345, "1-7", 2);
        Assert.Equal("I\njust scored\n12,345\nat\n1-7", card.mainText.text);
        Assert.Equal(new[] { true, false }, card.mode.Take(2).Select(m => m.activeSelf));
        Assert.Equal(new[] { true, true, false }, card.Stars.Take(3).Select(s => s.activeSelf));
        Assert.True(card.gameObject.activeSelf);
        Engine.Step();
        Assert.False(card.gameObject.activeSelf);
        Assert.Null(card.captureCam.targetTexture);
        card.SetChallengeMode(new Texture2D(), 50, "Challenge", 1234);
        Assert.Equal("Floor\n1,234", card.floorText.text);
        Assert.Equal(new[] { false, true }, card.mode.Take(2).Select(m => m.activeSelf));
    }

    // A screen shot reaches the listeners once, at the end of the frame, at screen size.
    [Fact]
    public void ScreenShotReachesItsListenerOnce()
    {
        Scene.Boot();
        Engine.Run(120);
        Object.Instantiate(Scene.Prefab<CaptureComponent>("Capture").gameObject);
        Engine.Step();
        int shots = 0;
        Texture2D shot = null;
        ScreenCapture.captureEvent += t => { shots++; shot = t; };
        ScreenCapture.TakeScreenShot();
        Assert.Equal(0, shots);
        Engine.Step();
        ScreenCapture.TakeScreenShot();
        Engine.Step();
        Assert.Equal(1, shots);
        Assert.Equal(new[] { 720, 1280 }, new[] { shot.width, shot.height });
    }
}
