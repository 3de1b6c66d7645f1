using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Blocks.Obstruct;
using Core;
using Core.UserData;
using Pritaza;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    // An open stage's button starts its seeded stage; a tap scores the block's cells, the
    // fall deepens the floor, and landing on the ground clears it: best floor and coins are saved
    // and the next stage opens.
    [Fact]
    public void StoryStageRunsFromItsButtonToTheResults()
    {
        PlayerPrefs.SetInt("Best1-2", 4);
        PlayScene.Story(3);
        Assert.IsType<PlayPanel>(Game.curUI);
        Assert.Equal(PlayType.CLASSIC_STAGE, Game.GameType);
        Obstruct block = Stage.ObstructBlocks[0];
        block.GainScore();
        Assert.Equal(block.StartLocate.Count, Game.Score.GetValue());
        PlayScene.FallTo(16);
        Assert.Equal(16, Game.Deep.GetValue());
        PlayScene.Land();
        Assert.IsType<EndGamePanel>(Game.curUI);
        Assert.Equal(16, Game.GetNonEndlessBestDeep());
        Assert.Equal(block.StartLocate.Count, Game.Gold.GetValue());
        Assert.True(Game.GetEnableNonEndless(1, 4));
    }

    // A floor hit with several contact points ends the stage once, with one win effect, and leads
    // to the results.
    [Fact]
    public void AFloorHitWithSeveralContactsEndsTheStageOnce()
    {
        PlayScene.Story(3);
        PlayScene.FallTo(16);
        GroundComponent ground = Engine.FindComponents<GroundComponent>().Single();
        var hit = new Collision2D { transform = new GameObject("Player") { layer = 9 }.transform, contacts = new ContactPoint2D[2] };
        typeof(GroundComponent).GetMethod("OnCollisionEnter2D", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ground, new object[] { hit });
        Assert.Single(Engine.FindComponents<ParticleComponent>(), fx => fx.name.StartsWith("Char win") && fx.gameObject.activeInHierarchy);
        Engine.Run(300);
        Assert.IsType<EndGamePanel>(Game.curUI);
    }

    // The challenge button plays an endless stage through the item shop; giving up after a
    // fall shows the failed result, and the floor reached is the best and last, shown on the list.
    [Fact]
    public void ChallengeRunsEndlessAndKeepsItsBestFloor()
    {
        PlayerPrefs.SetInt("Tutor", 5);
        PlayerPrefs.SetInt("Tutor2", 3);
        for (int part = 1; part <= 7; part++)
            PlayerPrefs.SetInt("Star1-" + part, 3);
        PlayScene.Challenge();
        Assert.Equal(PlayMode.ENDLESS, Game.Mode);
        PlayScene.FallTo(30);
        PlayScene.FallOff();
        PlayScene.Choice(1).RunButton();
        Engine.Run(120);
        EndGamePanel end = Assert.IsType<EndGamePanel>(Game.curUI);
        Assert.True(end.Fail.activeSelf);
        Assert.False(end.NextEnabler.activeSelf);
        Assert.Equal(30, Game.GetEndlessBestDeep());
        Assert.Equal(30, Game.GetEndlessLastDeep());
        end.Close();
        Engine.Run(60);
        Assert.Equal("30", Assert.IsType<WorldPlayPanel>(Game.curUI).ChallengeText.text);
    }

    // After a time attack, back through pause and menu, the challenge plays the plain kind: no clock
    // and no stars to lose.
    [Fact]
    public void ChallengeAfterATimeAttackRunsWithNoClock()
    {
        PlayerPrefs.SetInt("Tutor", 5);
        PlayerPrefs.SetInt("Tutor2", 3);
        for (int part = 1; part <= 7; part++)
            PlayerPrefs.SetInt("Star1-" + part, 3);
        PlayScene.Story(2);
        Assert.Equal(PlayType.TIME_ATTACK, Game.GameType);
        Engine.Focus(false);
        Game.curPauseUI.MenuLocate.gameObject.GetComponentInChildren<MenuButton>().GotoMenu();
        Engine.Run(60);
        PlayScene.Challenge((WorldPlayPanel)Game.curUI);
        Assert.Equal(PlayMode.ENDLESS, Game.Mode);
        Assert.Equal(PlayType.CLASSIC_STAGE, Game.GameType);
        Assert.Equal("", ((PlayPanel)Game.curUI).BlockStars[2].text);
        Assert.Equal(0, Game.star.GetValue());
    }

    // Each kind pays its points per cell once: plain 1, bomb 2, push 3, freeze 2, star 4; every
    // block counts as destroyed.
    [Fact]
    public void EachBlockKindScoresItsCellsOnce()
    {
        PlayScene.Story(3);
        var kinds = new (Obstruct block, int points)[] { (PlayScene.Block<Obstruct>(), 1), (PlayScene.Block<Bomber>(), 2),
            (PlayScene.Block<Pusher>(), 3), (new Freezer(999, new Vector2(0, 1), ObstructAddOn.OBSTRUCTION), 2), (PlayScene.Block<StarCertify>(), 4) };
        foreach (var kind in kinds)
        {
            int score = Game.Score.GetValue();
            kind.block.GainScore();
            kind.block.GainScore();
            Assert.Equal(score + kind.block.StartLocate.Count * kind.points, Game.Score.GetValue());
        }
        Assert.Equal(5, Game.BlockDestroy);
        // A block cleared before the physics line reaches it no longer waits for the line.
        Obstruct deep = Stage.ObstructBlocks.Values.First(b => b.GetType() == typeof(Obstruct) && b.line != -1);
        deep.GainScore();
        var listeners = (System.Action)typeof(Game).GetField("AddPhysicEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.DoesNotContain(listeners.GetInvocationList(), listener => listener.Target == deep);
    }

    // A collected star stays collected: its block is not placed again, the others are, and a
    // cleared star flies to the star bar and is saved with its code on a clear.
    [Fact]
    public void StarsAreCollectedOnceAndSavedOnAClear()
    {
        PlayerPrefs.SetInt("Star1-3", 1);
        PlayerPrefs.SetString("StarCode1-3", "100");
        PlayScene.Story(3);
        Assert.Equal(1, Game.star.GetValue());
        List<StarCertify> stars = Stage.ObstructBlocks.Values.OfType<StarCertify>().ToList();
        Assert.Equal(new[] { "Sign1", "Sign2" }, stars.Select(s => s.starSign.name));
        stars[0].GainScore();
        Assert.Equal("110", Game.starText);
        Engine.Run(90);
        Assert.Equal(2, Game.star.GetValue());
        PlayScene.FallTo(16);
        PlayScene.Land();
        Assert.Equal(2, Game.GetNonEndlessStar(1, 3));
        Assert.Equal("110", Game.GetNonEndlessStarCode());
    }

    // Time attack starts with three stars and loses one each third of its time (32 s at depth 1).
    [Fact]
    public void TimeAttackLosesAStarEachThirdOfItsTime()
    {
        PlayScene.Story(2);
        Engine.Run(60 * 10);
        Assert.Equal(3, Game.star.GetValue());
        Engine.Run(60);
        Assert.Equal(2, Game.star.GetValue());
        Assert.Equal("110", Game.starText);
        Engine.Run(60 * 22);
        Assert.Equal(0, Game.star.GetValue());
        Assert.Equal("000", Game.starText);
    }

    // Block destroyer earns a star for every quota of blocks (4 at depth 2), three at most.
    [Fact]
    public void DestroyerEarnsAStarForEachQuotaOfBlocks()
    {
        PlayScene.Story(4);
        List<Obstruct> blocks = Stage.ObstructBlocks.Values.ToList();
        var stars = new List<int>();
        for (int i = 0; i < 14; i++)
        {
            blocks[i].GainScore();
            stars.Add(Game.star.GetValue());
        }
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3 }, stars);
        Assert.Equal("111", Game.starText);
    }

    // The stage kind follows the part in groups of five; parts 25 and 50 hide their stars. Star
    // kinds keep the saved stars and place the rest at a quarter, half and three quarters down.
    [Theory]
    [InlineData(1, PlayType.CLASSIC_STAGE, 1, "010", 2, 6)]
    [InlineData(2, PlayType.TIME_ATTACK, 3, "111", -1, -1)]
    [InlineData(3, PlayType.CLASSIC_STAGE, 1, "010", 4, 12)]
    [InlineData(4, PlayType.BLOCK_DESTROYER, 0, "000", -1, -1)]
    [InlineData(5, PlayType.CLASSIC_STAGE, 1, "010", 6, 18)]
    [InlineData(25, PlayType.STAR_HIDING, 1, "010", 22, 66)]
    [InlineData(50, PlayType.STAR_HIDING, 1, "010", 42, 126)]
    public void StageKindFollowsThePart(int part, PlayType type, int startStar, string code, int first, int third)
    {
        PlayerPrefs.SetInt("Star1-" + part, 1);
        PlayerPrefs.SetString("StarCode1-" + part, "010");
        Game.CurrentPart = part;
        Stage.SetPlayType();
        Assert.Equal(type, Game.GameType);
        Assert.Equal(startStar, Game.startStar);
        Assert.Equal(code, Game.starText);
        Assert.Equal(new[] { first, -1, third }, Game.starLine);

        Game.Mode = PlayMode.ENDLESS;
        Stage.SetPlayType();
        Assert.Equal(PlayType.CLASSIC_STAGE, Game.GameType);
        Assert.Equal(new[] { -1, -1, -1 }, Game.starLine);
    }

    // The same seed builds the same stage; each level tiles every cell of its 5x8 chunks with its
    // own pieces (the easiest up to 3 cells, the hardest from 4), and levels past the last clamp,
    // in the endless tail too.
    // The internal obstacle marks one piece every n rows, carrying the rest into the next chunk.
    [Fact]
    public void SeededGenerationRepeatsAndTilesEveryCell()
    {
        int[][][] chunks = Generate(1003);
        Assert.Equal(chunks, Generate(1003));
        Assert.NotEqual(chunks, Generate(1004));
        Assert.Equal(3, chunks.Length);
        foreach (int[][] chunk in chunks)
        {
            List<int> cells = CoreTools.Converter.GetPattern(chunk);
            Assert.Equal(chunk.SelectMany(row => row), cells);
            Assert.Equal(40, cells.Count);
            Assert.Equal(Enumerable.Range(0, cells.Max() + 1), cells.Distinct().OrderBy(id => id));
        }
        Assert.True(CoreTools.Converter.GetPattern(chunks[0]).GroupBy(id => id).All(piece => piece.Count() <= 3));
        Assert.True(chunks.Skip(1).All(c => CoreTools.Converter.GetPattern(c).GroupBy(id => id).All(piece => piece.Count() >= 4)));
        var endless = StageGenerator.CreateStage(false, 1003, new[] { 0, 9 }, 8);
        for (int i = 0; i < 4; i++)
            Assert.True(endless.MoveNext());
        Assert.Equal(40, CoreTools.Converter.GetPattern((int[][])endless.Current).Count);

        int[][] grid = chunks[0];
        var obstacle = new InternalObstacleGenrate(7, 9, 3);
        int[] marks = new int[41], next = new int[41];
        obstacle.ModifyInternalObstacle(marks, grid);
        obstacle.ModifyInternalObstacle(next, grid);
        Marked(grid, marks, 3, 6);
        Marked(grid, next, 1, 4, 7);
    }

    // A block's outline goes once round its corners, even when an edge is given twice; the corner
    // it starts from closes the loop.
    [Fact]
    public void BlockOutlineTakesEachEdgeOnce()
    {
        var tool = new CoreTools.ObstructTool(new List<Vector2> { Vector2.zero }, 5);
        Vector2 a = new Vector2(0, 0), b = new Vector2(1, 0), c = new Vector2(1, 1), d = new Vector2(0, 1);
        foreach (var (p0, p1) in new[] { (a, b), (a, b), (b, c), (c, d), (d, a) })
            tool.SetPair(p0, p1);
        Assert.Equal(new[] { b, c, d, a }, tool.GetPolyPair());
    }

    static int[][][] Generate(int seed)
    {
        var chunks = new List<int[][]>();
        for (var g = StageGenerator.CreateStage(true, seed, new[] { 0, 7, 9 }, 8); g.MoveNext();)
            chunks.Add((int[][])g.Current);
        return chunks.ToArray();
    }

    // One piece is marked in each of the rows.
    static void Marked(int[][] grid, int[] marks, params int[] rows)
    {
        Assert.Equal(rows.Length, marks.Count(mark => mark == 9));
        foreach (int row in rows)
            Assert.Contains(grid[row], id => marks[id] == 9);
    }

    static int[] Gaps()
    {
        return new[] { "minDif", "maxDif", "minSame", "maxSame" }
            .Select(name => ((EV_int)typeof(Stage).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetValue()).ToArray();
    }

    // Story gaps between obstacles narrow with the stage number.
    [Theory]
    [InlineData(3, 7, 15, 23, 31)]
    [InlineData(25, 6, 12, 18, 24)]
    public void StoryGapsNarrowWithTheStageNumber(int part, int minDif, int maxDif, int minSame, int maxSame)
    {
        Game.CurrentPart = part;
        Stage.CreateAllStage(Game.GetSeed(), 5, true);
        Assert.Equal(new[] { minDif, maxDif, minSame, maxSame }, Gaps());
    }

    // Every 8 rows of depth in a story stage, 16 in the challenge, the gaps shrink by one down to
    // the floors 1, 3, 3 and 6.
    [Theory]
    [InlineData(false, 8, new[] { 4, 8, 12, 16 }, 100)]
    [InlineData(true, 16, new[] { 8, 16, 24, 32 }, 450)]
    public void GapsShrinkWithDepthToTheirFloors(bool challenge, int rows, int[] start, int deep)
    {
        PlayerPrefs.SetInt("Tutor", challenge ? 5 : 0);
        if (challenge)
            PlayScene.Challenge();
        else
            PlayScene.Story(50);
        Assert.Equal(start, Gaps());
        PlayScene.FallTo(rows + 1);
        Assert.Equal(start, Gaps());
        PlayScene.FallTo(rows + 2);
        Assert.Equal(start.Select(gap => gap - 1), Gaps());
        PlayScene.FallTo(deep);
        Assert.Equal(new[] { 1, 3, 3, 6 }, Gaps());
    }

    // Any end saves the last floor; only a clear saves the best and opens the next stage, and stars
    // and their code are kept only when more. Next moves on up to stage 50 of the story only. The
    // challenge keeps its best and last floor.
    [Fact]
    public void ScoreStarsAndFloorsAreSavedByTheirRules()
    {
        Game.CurrentPart = 3;
        Assert.True(Game.GetEnableNonEndless(1, 1));
        Apply(7, 0, "000", false);
        Assert.Equal(7, Game.GetNonEndlessLastDeep());
        Assert.Equal(-1, Game.GetNonEndlessBestDeep());
        Assert.False(Game.GetEnableNonEndless(1, 4));
        Apply(12, 2, "110", true);
        Apply(5, 1, "001", true);
        Assert.Equal(5, Game.GetNonEndlessLastDeep());
        Assert.Equal(12, Game.GetNonEndlessBestDeep());
        Assert.Equal(2, Game.GetNonEndlessStar(1, 3));
        Assert.Equal("110", Game.GetNonEndlessStarCode());
        Assert.True(Game.GetEnableNonEndless(1, 4));

        Assert.True(Game.Get2NextStage(false));
        Assert.Equal(3, Game.CurrentPart);
        Assert.True(Game.Get2NextStage(true));
        Assert.Equal(4, Game.CurrentPart);
        Game.CurrentPart = 50;
        Assert.False(Game.Get2NextStage(true));
        Game.CurrentPart = 3;
        Game.Mode = PlayMode.ENDLESS;
        Assert.False(Game.Get2NextStage(true));

        Game.Deep.SetValue(30);
        Game.ApplyEndlessScore();
        Game.Deep.SetValue(12);
        Game.ApplyEndlessScore();
        Assert.Equal(30, Game.GetEndlessBestDeep());
        Assert.Equal(12, Game.GetEndlessLastDeep());
    }

    static void Apply(int deep, int stars, string code, bool clear)
    {
        Game.Deep.SetValue(deep);
        Game.star.SetValue(stars);
        Game.starText = code;
        Game.ApplyNonEndlessScore(clear);
    }
}
