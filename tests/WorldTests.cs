using System.Linq;
using Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The world select keeps its star count for the next visit (Game.tempStar4Unlock): each test
// puts back the "no earlier visit" mark.
public class WorldTests : GameTest, System.IDisposable
{
    public new void Dispose()
    {
        base.Dispose();
        Game.tempStar4Unlock = -1;
    }

    static WorldButton World(MenuPanel menu, int world)
    {
        return MenuScene.Children<WorldButton>(menu.StartWorldLocate)[world - 1];
    }

    // A world's button fades to its stage list. Stages open up to the one after the last
    // cleared, with their stars; the challenge opens at 20 stars and shows the best floor.
    [Theory]
    [InlineData(19, false)]
    [InlineData(20, true)]
    public void WorldOpensItsStagesAndTheChallengeAtTwentyStars(int stars, bool challenge)
    {
        for (int part = 1; part <= 7; part++)
        {
            PlayerPrefs.SetInt("Best1-" + part, 10);
            PlayerPrefs.SetInt("Star1-" + part, System.Math.Min(3, stars - 3 * (part - 1)));
        }
        PlayerPrefs.SetInt("EndlessBest1", 42);
        MenuPanel menu = MenuScene.Boot();
        // As the prefabs hold them: stage buttons locked with their stars hidden, the challenge
        // button locked and animated.
        StagePlayButton stage = ((GameObject)Resources.Supplied["Images/UIs/SelectPlay/CandyTheme/Prefabs/StagePlayButton"]).GetComponent<StagePlayButton>();
        stage.thisButton.interactable = false;
        for (int i = 0; i < 3; i++)
        {
            stage.stars[i] = new GameObject("star" + i);
            stage.stars[i].transform.SetParent(stage.transform);
            stage.stars[i].SetActive(false);
        }
        WorldPlayPanel template = ((GameObject)Resources.Supplied["Prefabs/UIs/WorldPlayPanel"]).GetComponent<WorldPlayPanel>();
        template.comPlay.interactable = false;
        template.comPlay.gameObject.AddComponent<Animator>();

        World(menu, 1).PlayThisWorld();
        Engine.Run(60);

        var panel = Assert.IsType<WorldPlayPanel>(Game.curUI);
        Assert.Equal(GameState.SELECT_WORLD, Game.State);
        StagePlayButton[] stages = MenuScene.Children<StagePlayButton>(panel.StageStorage);
        Assert.Equal(50, stages.Length);
        Assert.Equal(3, stages[0].stars.Count(s => s.activeSelf));
        Assert.Equal(stars - 18, stages[6].stars.Count(s => s.activeSelf));
        Assert.True(stages[7].thisButton.interactable);
        Assert.Equal("8", stages[7].StageName.text);
        Assert.False(stages[8].thisButton.interactable);
        Assert.Equal(stars + "/150", panel.starScore.text);
        Assert.Equal(challenge, panel.comPlay.interactable);
        Assert.Equal(challenge ? "" : "20", panel.UnlockChallenge.text);
        Assert.Equal("42", panel.ChallengeText.text);
    }

    // A locked world's button offers its price; paying it in coins or gems (all the player
    // has) charges it, saves the world open, enables its button and closes the offer.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WorldUnlocksForItsPrice(bool byGem)
    {
        PlayerPrefs.SetInt(byGem ? "Gem" : "Gold", byGem ? 50 : 5000);
        WorldButton world = World(MenuScene.Boot(), 2);
        world.ShowTypeCost();
        Engine.Step();
        var offer = Assert.IsType<UnlockWorldPanel>(Game.curOptionUI);
        Assert.Equal((5000).ToString("N0"), offer.coinText.text);
        Assert.Equal("50", offer.gemText.text);

        if (byGem) offer.ByGem(); else offer.ByCoin();
        Game.curDialog.RunYes();
        Engine.Step();

        Assert.True(Game.GetUnlockWorld(2));
        Assert.Equal(0, PlayerPrefs.GetInt(byGem ? "Gem" : "Gold", -1));
        Assert.True(world.thisBut.interactable);
        Assert.True(offer == null);
    }

    // One short of the price: the offer turns to buying more, and the purchase step charges
    // nothing and leaves the world locked and the offer open.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WorldStaysLockedWhenThePriceIsNotMet(bool byGem)
    {
        PlayerPrefs.SetInt(byGem ? "Gem" : "Gold", byGem ? 49 : 4999);
        WorldButton world = World(MenuScene.Boot(), 2);
        world.ShowTypeCost();
        Engine.Step();
        var offer = (UnlockWorldPanel)Game.curOptionUI;

        if (byGem) offer.ByGem(); else offer.ByCoin();
        Assert.Equal(byGem ? "You need \u010250 to unlock this world." : "You need \u01005000 to unlock this world.", Game.curDialog.TopicText.text);
        Assert.StartsWith("Buy", Game.curDialog.YesText.text);
        if (byGem) offer.BuyThisWorldByGem(); else offer.BuyThisWorldByCoin();
        Engine.Step();

        Assert.False(Game.GetUnlockWorld(2));
        Assert.Equal(byGem ? 49 : 4999, byGem ? Game.Gem.GetValue() : Game.Gold.GetValue());
        Assert.False(world.thisBut.interactable);
        Assert.True(offer != null);
    }
}
