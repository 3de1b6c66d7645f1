/*
 * Checks that a fresh boot, left running 120 frames, settles in the menu state with the menu panel
 * shown.
 */
using Core;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void FirstBootsToTheMenu()
    {
        Scene.Boot();
        Engine.Run(120);
        Assert.Equal(GameState.MENU, Game.State);
        Assert.IsType<MenuPanel>(Game.curUI);
    }
}
