/*
 * Drives GoldPanel and GemPanel against Game's balance, and checks Numberic's short and padded
 * number formats. A panel follows each change until Set2Fake detaches it, after which only
 * ChangeFake sets its text.
 */
using Core;
using Core.UIs;
using UnityEngine;
using Xunit;

public class CounterTests : GameTest
{
    // The counters follow every balance change in short form (full on press), until the results
    // screen takes one over to count by hand; a destroyed counter hears no more changes.
    [Fact]
    public void CountersFollowTheBalanceUntilFaked()
    {
        Scene.Boot();
        ((GameObject)Resources.Supplied["Prefabs/UIs/GoldPanel"]).GetComponent<GoldPanel>().cImage.sprite = new Sprite();
        Engine.Run(120);
        Transform top = InGameCollection.MainUI.transform;
        PlayerPrefs.SetInt("Gold", 1500);
        GoldPanel gold = (GoldPanel)UI.Create(3, top);
        GemPanel gem = (GemPanel)UI.Create(38, top);
        Assert.Equal(new[] { "1.5k", "1,500" }, new[] { gold.GoldText.text, gold.GoldFullText.text });
        Game.AddGold(1000000);
        Game.AddGem(2345);
        // 1,001,500 is 1.0015m, cut to two decimals as 1.00 and shown without the zeros as "1m".
        Assert.Equal(new[] { "1m", "1,001,500" }, new[] { gold.GoldText.text, gold.GoldFullText.text });
        // 2345 is 2.345k, and truncation rather than rounding gives "2.34k".
        Assert.Equal(new[] { "2.34k", "2,345" }, new[] { gem.GemText.text, gem.GemFullText.text });
        gold.Set2Fake();
        gem.Set2Fake();
        Game.AddGold(-1000000);
        Game.AddGem(-2345);
        Assert.Equal("1m", gold.GoldText.text);
        Assert.Equal("2.34k", gem.GemText.text);
        // Fake values show in full form on both texts, so 12,345 reads "12,345" even on the short
        // one.
        gold.ChangeFakeGold(12345);
        gem.ChangeFakeGem(67);
        Assert.Equal(new[] { "12,345", "12,345", "67" }, new[] { gold.GoldText.text, gold.GoldFullText.text, gem.GemText.text });
        GoldPanel live = (GoldPanel)UI.Create(3, top);
        live.Destroy();
        Engine.Step();
        Game.AddGold(1);
        // The live panel was made at 1,500; once destroyed, the next AddGold leaves its text
        // untouched.
        Assert.Equal("1,500", live.GoldFullText.text);
    }

    [Theory]
    [InlineData(999, "999")]
    [InlineData(1000, "1k")]
    [InlineData(1999, "1.99k")]
    [InlineData(1234567, "1.23m")]
    [InlineData(2500000000, "2.5g")]
    public void HideNumberTruncatesToTwoDecimals(long value, string shown)
    {
        // For example, 1999 gives 1.999k, cut to "1.99k", and 2,500,000,000 drops its trailing
        // zero to "2.5g".
        Assert.Equal(shown, Numberic.HideNumber(value));
    }

    [Theory]
    [InlineData(7, 3, "007")]
    [InlineData(1234, 2, "1234")]
    public void SetNum2StringPadsButNeverCuts(int value, int length, string shown)
    {
        // Zeros pad up to the length, and a longer number keeps all its digits.
        Assert.Equal(shown, Numberic.SetNum2String(value, length));
    }
}
