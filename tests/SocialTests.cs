using System;
using System.IO;
using System.Linq;
using Core;
using Core.UIs;
using Pritaza;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
    // Never signed in: the menu's achievement button is off. The ranking panel still opens the
    // current world's board and the achievements, and closing it lifts the overlay.
    [Fact]
    public void RankingPanelOpensTheWorldsBoard()
    {
        Scene.Boot();
        ((GameObject)Resources.Supplied["Prefabs/UIs/ArchriveButton"]).AddComponent<Button>();
        Engine.Run(120);
        ArchriveButton archive = Engine.FindComponents<ArchriveButton>().First(b => b.gameObject.activeInHierarchy);
        archive.SignIn();
        Assert.False(archive.GetComponent<Button>().interactable);
        Assert.Same(archive.platformArchrive[0], archive.buttonImage.sprite);
        int calls = GameSocial.Calls.Count;
        Game.CurrentWorld = 2;
        SocialsPanel panel = (SocialsPanel)UI.Create(43, Game.black.transform);
        Assert.True(Game.black.gameObject.activeSelf);
        panel.RunRank();
        panel.RunArch();
        Assert.Equal(new[] { "ShowLeaderBoard world2", "ShowAchievements" }, GameSocial.Calls.Skip(calls));
        Assert.Equal("SendEvent ranking, rank2, , 0", TrackerController.Sent.Last());
        panel.Close();
        Engine.Step();
        Assert.False(Game.black.gameObject.activeSelf);
    }

    // World 1's star mastery is reported as a share of all its stars; other worlds report nothing.
    [Fact]
    public void StarMasteryIsReportedForWorldOneOnly()
    {
        PlayerPrefs.SetInt("Star1-1", 3);
        PlayerPrefs.SetInt("Star1-50", 2);
        PlayerPrefs.SetInt("Star2-1", 3);
        int calls = GameSocial.Calls.Count;
        Game.CurrentWorld = 2;
        Game.CheckArchrivement();
        Game.CurrentWorld = 1;
        Game.CheckArchrivement();
        string report = GameSocial.Calls.Skip(calls).Single();
        Assert.EndsWith(" " + (100f * 5 / 150), report);
    }

    // Rate us opens the store page; remove ads and watch ads (no ad is ever ready) only click.
    [Fact]
    public void RateRemoveAndWatchButtonsClick()
    {
        Scene.Boot();
        Engine.Run(120);
        Transform at = InGameCollection.MainUI.transform;
        var rate = (ScoreUsButton)UI.Create(8, at);
        var remove = new GameObject("RemoveAds").AddComponent<RemoveAdsButton>();
        var watch = new GameObject("WatchAds").AddComponent<WatchAdsButton>();
        int sounds = Engine.FindComponents<AudioSource>().Count();
        TextWriter console = Console.Out;
        var said = new StringWriter();
        Console.SetOut(said);
        try
        {
            rate.RateUs();
            remove.RemoveAds();
            watch.WatchAds();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: market://details?id=", said.ToString());
        Assert.Equal(sounds + 3, Engine.FindComponents<AudioSource>().Count());
        Assert.Equal(1, said.ToString().Split("OpenURL").Length - 1);
    }
}
