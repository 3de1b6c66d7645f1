using System;
using System.IO;
using Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests : GameTest
{
    // Boots to the menu and presses its settings button. As the prefabs hold them: each toggle
    // on its Toggle, the rails filled, the language bar closed.
    static SettingPanel OpenSettings()
    {
        MenuPanel menu = MenuScene.Boot();
        foreach (string name in new[] { "MusicToggle", "SoundToggle", "VibrateToggle" })
            ((GameObject)Resources.Supplied["Prefabs/UIs/" + name]).AddComponent<Toggle>();
        SettingPanel template = ((GameObject)Resources.Supplied["Prefabs/UIs/SettingPanel"]).GetComponent<SettingPanel>();
        for (int i = 0; i < 3; i++)
        {
            template.MoveRails[i] = new GameObject("rail" + i).transform;
            template.MoveRails[i].SetParent(template.transform);
        }
        template.LanguageBar.SetActive(false);
        menu.SettingLocate.GetChild(0).GetComponent<SettingButton>().CallSettingPanel();
        Engine.Run(120);
        return Assert.IsType<SettingPanel>(Game.curUI);
    }

    static T Item<T>(Transform locate) where T : Component
    {
        return locate.GetChild(0).GetComponent<T>();
    }

    // The toggles show the saved settings and save what the player flips (music's
    // setting is the inverse of its mute), the more-games button opens the store, and back
    // returns to the menu.
    [Fact]
    public void SettingsShowAndSaveTheTogglesThenBackToTheMenu()
    {
        PlayerPrefs.SetInt("Music", 0);
        SettingPanel panel = OpenSettings();
        Assert.Equal(GameState.SETTING, Game.State);
        Assert.Equal("English", panel.LanguageText.text);
        MusicToggle music = Item<MusicToggle>(panel.MusicLocate);
        SoundToggle sound = Item<SoundToggle>(panel.SoundLocate);
        VibrateToggle vibrate = Item<VibrateToggle>(panel.VibrateLocate);
        Assert.Equal((false, true, true), (music.toggle.isOn, sound.toggle.isOn, vibrate.toggle.isOn));

        music.toggle.isOn = true;
        music.Setting();
        sound.toggle.isOn = false;
        sound.Setting();
        vibrate.toggle.isOn = false;
        vibrate.Setting();
        Assert.Equal((1, 0, 0), (PlayerPrefs.GetInt("Music", -1), PlayerPrefs.GetInt("Sound", -1), PlayerPrefs.GetInt("Vibrate", -1)));
        Assert.False(MusicAndSound.MusicSource.mute);

        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Item<MoreGameButton>(panel.MoreGameLocate).MoreGame();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: market://search?q=pub:", log.ToString());

        MenuScene.Back();
        Engine.Run(120);
        Assert.IsType<MenuPanel>(Game.curUI);
    }

    // Choosing another language saves it, reports it and rebuilds the panel in it; back first
    // closes the language bar.
    [Fact]
    public void LanguageChoiceRebuildsThePanelInIt()
    {
        SettingPanel panel = OpenSettings();
        panel.OpenLanguage();
        Assert.True(panel.LanguageBar.activeSelf);
        Assert.True(panel.AllToggle[0].isOn);
        MenuScene.Back();
        Assert.False(panel.LanguageBar.activeSelf);
        Assert.Same(panel, Game.curUI);

        TrackerController.Sent.Clear();
        panel.setLanguage(1);
        Engine.Run(120);
        Assert.Equal(1, PlayerPrefs.GetInt("Language", 0));
        Assert.Contains("SendEvent language, French", TrackerController.Sent);
        var rebuilt = Assert.IsType<SettingPanel>(Game.curUI);
        Assert.True(panel == null);
        Assert.Equal("Français", rebuilt.LanguageText.text);
    }

    // What is saved comes back on the next launch; SetMusic takes "mute", so true saves off.
    [Fact]
    public void SettingsAndLanguageComeBackAfterARelaunch()
    {
        Game.SetMusic(true);
        Game.SetSound(false);
        Game.SetVibrate(false);
        Game.SetLanguage(1);
        Game.MusicOn = Game.SoundOn = Game.VibrateOn = 1;
        ConfigReader.SetLanguage(0);

        Game.LoadSettingToggle();
        Game.LoadLanguage();
        Assert.Equal((0, 0, 0), (Game.MusicOn, Game.SoundOn, Game.VibrateOn));
        Assert.Equal(1, ConfigReader.GetLanguageSelect);
        Assert.Equal("Français", ConfigReader.GetLanguageConfig(0)[0]);

        Game.SetMusic(false);
        Game.LoadSettingToggle();
        Assert.Equal(1, Game.MusicOn);
    }
}
