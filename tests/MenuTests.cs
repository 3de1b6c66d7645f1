using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;
using Xunit;

// The menu scene with what its prefabs hold beyond Scene.Boot: the world strip's canvas and the
// row it fills, the tutorial overlay hidden until a tutorial turns it on, the dialog's buttons,
// and the characters' art (a shadow renderer and an animator on each).
public static class MenuScene
{
    // Boots to the menu with both tutorial tracks done.
    public static MenuPanel Boot()
    {
        PlayerPrefs.SetInt("Tutor", 6);
        PlayerPrefs.SetInt("Tutor2", 4);
        Scene.Boot();
        Engine.Run(120);
        return (MenuPanel)Game.curUI;
    }

    // The components T on the children of a transform, in order.
    public static T[] Children<T>(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();
    }

    public static void Back()
    {
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Step();
    }
}

// Layers that the back key may close; each notes its closing and goes. Their own setup is left out.
public class DialogLayer : DialogPanel { void Awake() { } public override void Close() { MenuTests.Closed.Add("dialog"); Destroy(); } }
public class PauseLayer : PausePanel { void Awake() { } public override void InStart() { } public override void Close() { MenuTests.Closed.Add("pause"); Destroy(); } }
public class GachaLayer : GachaponResult { void Awake() { } void Update() { } public override void Close() { MenuTests.Closed.Add("gacha"); Destroy(); } }
public class ShopLayer : ShopPanel { void Awake() { } void Update() { } public override void Close() { MenuTests.Closed.Add("shop"); Destroy(); } }
public class OptionLayer : Core.UIs.BaseUI { public override void Close() { MenuTests.Closed.Add("option"); Destroy(); } }

public class MenuTests : GameTest
{
    public static readonly List<string> Closed = new List<string>();

    static T Layer<T>(bool active = true) where T : Core.UIs.BaseUI
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(active);
        T layer = go.AddComponent<T>();
        layer.isMain = false;
        return layer;
    }

    // The strip holds worlds 1 and 2 and opens on the saved choice with the locked one shut,
    // the character in use leads the row of owned ones, the counters show the balance, and back
    // asks before quitting.
    [Fact]
    public void MenuShowsWorldsCharactersCountersAndAsksBeforeQuitting()
    {
        PlayerPrefs.SetInt("WorldChoose", 2);
        PlayerPrefs.SetInt("Gold", 12345);
        PlayerPrefs.SetInt("Char3", 1);
        PlayerPrefs.SetInt("UseChar", 3);
        MenuPanel menu = MenuScene.Boot();

        WorldButton[] worlds = MenuScene.Children<WorldButton>(menu.StartWorldLocate);
        Assert.Equal(2, worlds.Length);
        Assert.Equal(2, Game.CurrentWorld);
        Assert.Equal(-700 / InGameCollection.OnePixel, menu.StartWorldLocate.position.x, 3);
        Assert.True(worlds[0].thisBut.interactable);
        Assert.False(worlds[1].thisBut.interactable);
        Assert.True(worlds[1].locked.activeSelf);

        Transform[] row = MenuScene.Children<Transform>(menu.ParentFrontRail);
        Assert.Equal(new[] { "Cupcake(Clone)", "Macaron(Clone)" }, row.Select(t => t.name));
        Assert.True(row[1].position.x > row[0].position.x);

        Assert.Equal(12345.ToString("n0"), menu.GoldLocate.GetChild(0).GetComponent<GoldPanel>().GoldFullText.text);

        MenuScene.Back();
        Assert.NotNull(Game.curDialog);
        Assert.Equal("Do you want to quit the game?", Game.curDialog.TopicText.text);
        Assert.IsType<MenuPanel>(Game.curUI);
    }

    // Back closes one layer per press: dialog, pause panel, gachapon, shop, option panel; a
    // hidden pause panel is passed over. With the blackboard (a dialog's backdrop) or the
    // tutorial up it does nothing.
    [Fact]
    public void BackClosesOneLayerAtATimeInOrderUnlessBlockedOrTutored()
    {
        MenuScene.Boot();
        Closed.Clear();
        Game.curOptionUI = Layer<OptionLayer>();
        Game.shopUI = Layer<ShopLayer>();
        Game.GachaUI = Layer<GachaLayer>();
        Game.curPauseUI = Layer<PauseLayer>();
        Game.curDialog = Layer<DialogLayer>();
        for (int i = 0; i < 5; i++)
            MenuScene.Back();
        Assert.Equal(new[] { "dialog", "pause", "gacha", "shop", "option" }, Closed);

        Game.curPauseUI = Layer<PauseLayer>(false);
        MenuScene.Back();
        Assert.Equal(5, Closed.Count);
        DialogPanel quit = Game.curDialog;
        Assert.True(quit != null && Game.black.Activated);
        MenuScene.Back();
        Assert.True(quit != null);

        Game.black.Active(false);
        InGameCollection.Startup.tutor.Turn(true);
        MenuScene.Back();
        Assert.True(quit != null);
        InGameCollection.Startup.tutor.Turn(false);
        MenuScene.Back();
        Assert.True(quit == null);
        Assert.IsType<MenuPanel>(Game.curUI);
    }

    // The boot takes the saved settings, language and character, makes the
    // blackboard and fades it out, mutes the title song as saved, and schedules the three
    // reminders in the saved language.
    [Fact]
    public void BootLoadsTheSavesAndSchedulesTheReminders()
    {
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.SetInt("Vibrate", 0);
        PlayerPrefs.SetInt("Language", 1);
        PlayerPrefs.SetInt("Char2", 1);
        PlayerPrefs.SetInt("UseChar", 2);
        NotificationController.GetInstance().Scheduled.Clear();
        MenuScene.Boot();

        Assert.Equal((0, 1, 0), (Game.MusicOn, Game.SoundOn, Game.VibrateOn));
        Assert.Equal(1, ConfigReader.GetLanguageSelect);
        Assert.Equal(2, Game.useCharID);
        Assert.False(Game.black.Activated);
        Assert.True(MusicAndSound.MusicSource.mute);
        var reminders = NotificationController.GetInstance().Scheduled;
        Assert.Equal(new[] { ("1daynotify", 86400), ("3daynotify", 259200), ("5daynotify", 432000) }, reminders.Select(r => (r.id, r.seconds)));
        Assert.Equal("Tes blocs s'ennuient ! Reviens descendre quelques étages.", reminders[0].text);
    }
}
