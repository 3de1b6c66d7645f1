using System.Linq;
using Core;
using Core.UserData;
using UnityEngine;
using Xunit;

public class PlayFlowTests : GameTest
{
    static string Layout()
    {
        return string.Join(" ", Stage.ObstructBlocks.Values.Select(b => b.GetType().Name + b.id + string.Concat(b.StartLocate)));
    }

    // The pause button (and a lost focus) freezes the stage; its toggles set the music, resume
    // goes on, Restart replays the same seeded stage from zero, and the menu leaves for the stage
    // list, saving the floor reached.
    [Fact]
    public void PauseFreezesResumesRestartsAndLeaves()
    {
        PlayScene.Story(3);
        string layout = Layout();
        PausePanel pause = Game.curPauseUI;
        Engine.Focus(false);
        Assert.True(pause.GetActive());
        Assert.Equal(0, Time.timeScale);
        MusicToggle music = pause.MusicLocate.gameObject.GetComponentInChildren<MusicToggle>();
        music.toggle.isOn = false;
        music.Setting();
        Assert.Equal(0, Game.MusicOn);
        pause.resume();
        Assert.False(pause.GetActive());
        Assert.Equal(1, Time.timeScale);

        Stage.ObstructBlocks[0].GainScore();
        PlayScene.FallTo(5);
        ((PlayPanel)Game.curUI).PauseLocate.gameObject.GetComponentInChildren<PauseButton>().CallPausePanel();
        Game.curPauseUI.Restart();
        PlayScene.Wait();
        Assert.IsType<PlayPanel>(Game.curUI);
        Assert.Equal(0, Game.Score.GetValue());
        Assert.Equal(layout, Layout());

        PlayScene.FallTo(7);
        Engine.Focus(false);
        Game.curPauseUI.MenuLocate.gameObject.GetComponentInChildren<MenuButton>().GotoMenu();
        Engine.Run(60);
        Assert.IsType<WorldPlayPanel>(Game.curUI);
        Assert.Empty(Stage.ObstructBlocks);
        Assert.Equal(7, Game.GetNonEndlessLastDeep());
    }

    // A fall off the stage stops it and offers a revive for a gem (no video: no ad is
    // ready) or giving up; the revive puts the player back two floors deeper, and giving up
    // before the item shop's tutorial step replays the stage.
    [Fact]
    public void DeathOffersAGemReviveOrGivingUp()
    {
        Game.AddGem(3);
        PlayScene.Story(3);
        PlayScene.FallTo(6);
        ChoicePanel choice = PlayScene.FallOff();
        Assert.True(Game.isDie);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, choice.ButtonLocate.childCount);
        PlayScene.Choice(0).RunButton();
        Game.curDialog.RunYes();
        Engine.Run(90);
        Assert.Equal(2, Game.Gem.GetValue());
        Assert.False(Game.isDie);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Stage.isStartGame);
        Assert.Equal(8, Game.Deep.GetValue());

        PlayScene.FallOff();
        PlayScene.Choice(1).RunButton();
        PlayScene.Wait();
        Assert.Equal(8, Game.GetNonEndlessLastDeep());
        Assert.Equal(1, PlayerPrefs.GetInt("Die", 0));
        Assert.IsType<PlayPanel>(Game.curUI);
        Assert.Equal(0, Game.Deep.GetValue());
        Assert.True(Stage.isStartGame);
    }

    // Each revive doubles the gem price (1, 2, 4); short of gems (3 for 4), yes leads to the gem
    // shop with the revive still waiting.
    [Fact]
    public void RevivePriceDoublesAndTooFewGemsLeadToTheGemShop()
    {
        Game.AddGem(6);
        PlayScene.Story(3);
        foreach (int price in new[] { 1, 2, 4 })
        {
            PlayScene.FallOff();
            Assert.Equal(Game.font.ConvertImageFont("/gem" + price), PlayScene.Choice(0).CostText.text);
            PlayScene.Choice(0).RunButton();
            Game.curDialog.RunYes();
            Engine.Run(90);
        }
        Assert.Equal(3, Game.Gem.GetValue());
        Assert.True(Game.isDie);
        Assert.Equal(1, Game.shopUI.select);
        Assert.True(Game.shopUI.specialCase);
        Assert.True(Game.curRevive.stopTime);
    }

    // A clear shows the win with the stars earned and their grade, counts the coins up to
    // the score, shares, and Next plays the following stage.
    [Fact]
    public void ResultsShowStarsGradeAndCoinsThenNext()
    {
        PlayScene.Story(3);
        foreach (StarCertify star in Stage.ObstructBlocks.Values.OfType<StarCertify>().ToList())
            star.GainScore();
        Engine.Run(90);
        PlayScene.FallTo(16);
        PlayScene.Land();
        EndGamePanel end = Assert.IsType<EndGamePanel>(Game.curUI);
        Engine.Run(600);
        Assert.True(end.Win.activeSelf);
        Assert.False(end.Fail.activeSelf);
        Assert.True(end.NextEnabler.activeSelf);
        Assert.Equal(new[] { false, false, false, true }, end.allGrads.Take(4).Select(g => g.activeSelf));
        Assert.Equal(Game.Score.GetValue().ToString("n0"), end.GoldLocate.gameObject.GetComponentInChildren<GoldPanel>().GoldText.text);
        end.ShareFacebook();
        Assert.StartsWith("ShareLinkToFacebook", Pritaza.Native.Calls.Last());
        end.Next();
        PlayScene.Wait();
        Assert.IsType<PlayPanel>(Game.curUI);
        Assert.Equal(4, Game.CurrentPart);
        Assert.Equal(PlayType.BLOCK_DESTROYER, Game.GameType);
    }

    // From tutorial step 3 on, Next goes by the stage list and its item shop; before, straight on.
    [Theory]
    [InlineData(2, GameState.PLAY)]
    [InlineData(5, GameState.SELECT_WORLD)]
    public void NextGoesByTheItemShopFromTutorialStepThree(int tutor, GameState state)
    {
        PlayerPrefs.SetInt("Tutor", tutor);
        PlayScene.Story(3);
        PlayScene.FallTo(16);
        PlayScene.Land();
        ((EndGamePanel)Game.curUI).Next();
        Engine.Run(120);
        Assert.Equal(state, Game.State);
        Assert.Equal(4, Game.CurrentPart);
        Assert.Equal(tutor >= 3, Game.curOptionUI != null);
    }
}
