using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using UnityEngine;
using Xunit;

// The graphics level is the process's own (static); each test starts it at full quality and puts
// back what it found.
public class GraphicTests : GameTest, System.IDisposable
{
    static readonly FieldInfo spec = typeof(GraphicLimited).GetField("spec", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly FieldInfo clearTime = typeof(GraphicLimited).GetField("clearTime", BindingFlags.Static | BindingFlags.NonPublic);
    readonly object[] found = { spec.GetValue(null), clearTime.GetValue(null) };

    public GraphicTests()
    {
        spec.SetValue(null, 0);
        clearTime.SetValue(null, 0);
    }

    public new void Dispose()
    {
        base.Dispose();
        spec.SetValue(null, found[0]);
        clearTime.SetValue(null, found[1]);
    }

    static int LiveFX()
    {
        return Engine.FindComponents<ParticleComponent>().Count(p => p.gameObject.activeInHierarchy);
    }

    // Startup's loop measures the frame rate. A slow reading while playing counts only
    // when nothing holds the game (pause, blackboard, not started, tutorial); the fourth lowers
    // the graphics one step.
    [Fact]
    public void FourSlowReadingsInPlayLowerTheGraphics()
    {
        MenuScene.Boot();
        Engine.Run(30, 1 / 20f);
        Assert.Equal(20f, FrameRate.rate, 1);

        Time.timeScale = 0;
        GraphicLimited.RuntimeDetecter(true);
        Time.timeScale = 1;
        Game.black.Active(true);
        GraphicLimited.RuntimeDetecter(true);
        Game.black.Active(false);
        InGameCollection.Startup.tutor.Turn(true);
        GraphicLimited.RuntimeDetecter(true);
        InGameCollection.Startup.tutor.Turn(false);
        GraphicLimited.RuntimeDetecter(false);
        for (int i = 0; i < 3; i++)
            GraphicLimited.RuntimeDetecter(true);
        Assert.Equal(0, GraphicLimited.GraphicSpec);
        GraphicLimited.RuntimeDetecter(true);
        Assert.Equal(1, GraphicLimited.GraphicSpec);
    }

    // Each step caps the live effects (20, then 10): a new one past the cap ends the oldest, and a
    // step down ends the oldest beyond the new cap.
    [Fact]
    public void EachStepCapsTheLiveEffects()
    {
        MenuScene.Boot();
        Engine.Run(30, 1 / 20f);
        ParticleComponent fx = Scene.Prefab<ParticleComponent>("FX");
        fx.gameObject.AddComponent<ParticleSystem>();
        for (int i = 0; i < 4; i++)
            GraphicLimited.RuntimeDetecter(true);

        for (int i = 0; i < 25; i++)
            GraphicLimited.AddNewFX(fx.gameObject, Vector3.one * i, 0);
        Engine.Step();
        Assert.Equal(20, LiveFX());

        for (int i = 0; i < 4; i++)
            GraphicLimited.RuntimeDetecter(true);
        Engine.Step();
        Assert.Equal(2, GraphicLimited.GraphicSpec);
        Assert.Equal(10, LiveFX());
        Assert.Equal(15f, Engine.FindComponents<ParticleComponent>().Where(p => p.gameObject.activeInHierarchy).Min(p => p.transform.position.x));
    }
}
