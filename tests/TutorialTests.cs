using System.Linq;
using Blocks.Obstruct;
using Core;
using Core.UserData;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static TutorialComponent Tutor { get { return InGameCollection.Startup.tutor; } }

    // The first run points the hand at world 1, then stage 1; there only the shown blocks
    // can be tapped, first block 0, then the star block, and landing ends the first step.
    [Fact]
    public void FirstRunLeadsToStageOneWhereOnlyTheShownBlocksTap()
    {
        WorldButton world = PlayScene.Boot().StartWorldLocate.GetChild(0).GetComponent<WorldButton>();
        Assert.Same(world.transform, Tutor.mover.parent);
        world.PlayThisWorld();
        Engine.Run(120);
        Assert.Same(PlayScene.Button(1).transform, Tutor.mover.parent);
        PlayScene.Button(1).StartGame();
        PlayScene.Wait();
        Assert.True(Tutor.activated);
        Obstruct other = Stage.ObstructBlocks.Values.First(b => b.id != 0 && b != Stage.tutorBlock);
        other.GainScore();
        Assert.Equal(0, Game.Score.GetValue());
        Stage.ObstructBlocks[0].GainScore();
        Assert.Equal(1, Game.tutorState);
        Engine.Step();
        Assert.Equal(2, Game.tutorState);
        int score = Game.Score.GetValue();
        other.GainScore();
        Assert.Equal(score, Game.Score.GetValue());
        Stage.tutorBlock.GainScore();
        Assert.Equal(3, Game.tutorState);
        Assert.False(Tutor.activated);
        PlayScene.FallTo(8);
        PlayScene.Land();
        Assert.Equal(1, Game.getTutorState());
    }

    // Landing moves the first track on only at its stage with its step done.
    [Theory]
    [InlineData(1, 0, 2, 0)]
    [InlineData(2, 1, 1, 2)]
    [InlineData(2, 2, 1, 2)]
    [InlineData(3, 2, 5, 2)]
    public void LandingMovesTheTrackOnlyAtItsStageAndStep(int part, int saved, int step, int after)
    {
        PlayerPrefs.SetInt("Tutor", saved);
        PlayScene.Story(part);
        Game.tutorState = step;
        PlayScene.FallTo(Game.GetDeep() * 8);
        PlayScene.Land();
        Assert.Equal(after, Game.getTutorState());
    }

    // Stage 1-4 shows the block counter, then lets block 0 and then block 1 be tapped, each after
    // its hint; landing then ends the third step.
    [Fact]
    public void DestroyerTutorialTakesItsTwoBlocksInTurn()
    {
        PlayerPrefs.SetInt("Tutor", 2);
        PlayScene.Story(4);
        Stage.ObstructBlocks[0].GainScore();
        Assert.Equal(0, Game.Score.GetValue());
        Engine.Run(200);
        Stage.ObstructBlocks[1].GainScore();
        Stage.ObstructBlocks[0].GainScore();
        Assert.Equal(2, Game.tutorState);
        Engine.Run(200);
        Stage.ObstructBlocks[2].GainScore();
        Assert.Equal(3, Game.tutorState);
        Stage.ObstructBlocks[1].GainScore();
        Engine.Run(200);
        Assert.Equal(5, Game.tutorState);
        PlayScene.FallTo(16);
        PlayScene.Land();
        Assert.Equal(3, Game.getTutorState());
        Assert.Equal(0, Game.tutorState);
    }

    // Step 3: the item shop points at an item, then buy (free), then play; step 4: the stage offers
    // the power-up once.
    [Fact]
    public void ItemTutorialsGiveAFreeItemThenItsPowerUp()
    {
        PlayerPrefs.SetInt("Tutor", 3);
        PlayScene.Worlds();
        PlayScene.Button(3).StartGame();
        Engine.Run(120);
        ItemShopPanel shop = (ItemShopPanel)Game.curOptionUI;
        ItemSlot item = shop.ShopStore.GetChild(1).GetComponent<ItemSlot>();
        Assert.Same(item.showImage.transform, Tutor.mover.parent);
        shop.CarryStore.GetChild(0).GetComponent<CarrySlot>().selectThis();
        item.SelectThis();
        Assert.Equal("0", shop.detailPrice.text);
        Assert.Same(shop.buyBut, Tutor.mover.parent);
        shop.BuyItem();
        Assert.Equal(0, Game.Gold.GetValue());
        Engine.Run(150);
        Assert.Same(shop.playBut, Tutor.mover.parent);
        shop.Play();
        PlayScene.Wait();
        Assert.Equal(4, Game.getTutorState());

        PlayPanel play = (PlayPanel)Game.curUI;
        Assert.Same(play.itemButton.transform, Tutor.mover.parent);
        play.runItem(0);
        Assert.Equal(5, Game.getTutorState());
        Assert.Equal(10, Buff.PowerupBuff.GetValue());
        Assert.False(play.itemButton.interactable);
        Assert.False(Tutor.activated);
    }

    // The challenge track: 20 stars in world 1 open it, the stage list's dialog points at the
    // challenge, and its item shop's play ends it.
    [Fact]
    public void ChallengeTrackRunsFromTwentyStarsToItsFirstPlay()
    {
        PlayerPrefs.SetInt("Tutor", 5);
        for (int part = 1; part <= 7; part++)
            PlayerPrefs.SetInt("Star1-" + part, 3);
        WorldPlayPanel worlds = PlayScene.Worlds();
        Assert.Equal(1, Game.getTutorState2());
        Game.curDialog.RunYes();
        Assert.Equal(2, Game.getTutorState2());
        Assert.Same(worlds.comPlay.transform, Tutor.mover.parent);
        worlds.Play();
        Engine.Run(120);
        ItemShopPanel shop = (ItemShopPanel)Game.curOptionUI;
        Assert.Same(shop.playBut, Tutor.mover.parent);
        shop.Play();
        PlayScene.Wait();
        Assert.Equal(3, Game.getTutorState2());
        Assert.Equal(PlayMode.ENDLESS, Game.Mode);
    }
}
