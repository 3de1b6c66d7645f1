using System;
using System.IO;
using Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty scene, no supplied prefabs and saved data of its own, as a fresh
// launch would, and leaves the player's saves as it found them.
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest()
    {
        Engine.Reset();
        Resources.Supplied.Clear();
        PlayerPrefs.FilePath = prefs;
        InGameCollection.allMaterials.Remove(21);
        InGameCollection.allWorldImages.Clear();
        InGameCollection.CoinDiscountPercent = 0;
        Game.State = GameState.MENU;
        Game.Mode = PlayMode.NORMAL;
        Game.GameType = PlayType.CLASSIC_STAGE;
        Game.CurrentWorld = 1;
        Game.CurrentPart = 1;
        Game.isDie = false;
        Game.tutorState = 0;
        Game.isTutorState = false;
        Game.starText = "000";
        Game.LoadSettingToggle();
        Game.LoadLanguage();
        Game.LoadGold();
        Game.LoadGem();
        Game.GetCharSave();
    }

    public void Dispose()
    {
        Engine.Reset();
        Resources.Supplied.Clear();
        File.Delete(prefs);
    }
}
