/*
 * Defines block shapes and eight difficulty sets of them, and yields stage patterns from them.
 * Each coroutine reseeds PatternGenerator, then yields one grid W (5) columns wide and
 * DeepEachStage rows high for each entry in blockStage, using the entry as an index into
 * StageType. CreateStage yields raw int[][] grids and clamps the indices. NonEndlessStage and
 * EndlessStage yield CoreTools.Converter.GetPattern lists without clamping. The endless forms keep
 * generating from the last listed set forever, and a grid can be null when no tiling is found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageGenerator
{
	/// <summary>
	/// Width of every generated grid.
	/// </summary>
	private const int W = 5;

	private static string[] type0s = {
		"x"
	};
	/// <summary>
	/// Static fields are initialized in textual order, so each shape array must be declared above
	/// the sets that list it, or the set would hold null.
	/// </summary>
	private static Block[] type0b = Block.FromString (type0s, Block.NORMAL);

	private static string[] type1s = {
		"xx"
	};
	/// <summary>
	/// ROTATE_90 gives the domino both horizontally and vertically.
	/// </summary>
	private static Block[] type1b = Block.FromString (type1s, Block.ROTATE_90);

	private static string[] type2s = {
		"xxx"
	};
	private static Block[] type2b1 = Block.FromString (type2s, Block.NORMAL);
	/// <summary>
	/// type2b1 is the horizontal bar of three only; type2b2 adds the vertical one.
	/// </summary>
	private static Block[] type2b2 = Block.FromString (type2s, Block.ROTATE_90);

	private static string[] type3s = {
		"xx",
		"xx"
	};
	private static Block[] type3b = Block.FromString (type3s, Block.NORMAL);

	private static string[] type4s = {
		"xxx",
		"x.."
	};
	/// <summary>
	/// All eight rotations and mirrors of the L shape.
	/// </summary>
	private static Block[] type4b = Block.FromString (type4s, Block.ALL_WITH_FLIP);

	private static string[] type5s = {
		".x.",
		"xxx"
	};
	private static Block[] type5b1 = Block.FromString (type5s, Block.NORMAL);
	/// <summary>
	/// type5b1 is the upward T only; type5b2 adds the three other rotations.
	/// </summary>
	private static Block[] type5b2 = Block.FromString (type5s, Block.ALL);

	private static string[] type6s = {
		"xxxx"
	};
	private static Block[] type6b0 = Block.FromString (type6s, Block.NORMAL);
	/// <summary>
	/// type6b0 is the horizontal bar of four only; type6b1 adds the vertical one.
	/// </summary>
	private static Block[] type6b1 = Block.FromString (type6s, Block.ROTATE_90);

	private static string[] type7s = {
		"x.x",
		"xxx"
	};
	private static Block[] type7b = Block.FromString (type7s, Block.ALL);

	private static string[] type8s = {
		".x.",
		".x.",
		"xxx"
	};
	private static Block[] type8b = Block.FromString (type8s, Block.ALL);

	private static string[] type9s = {
		".xx",
		"xx."
	};
	/// <summary>
	/// Flags 25 build four variants: normal, quarter turn, mirrored, and mirrored with a quarter
	/// turn.
	/// </summary>
	private static Block[] type9b = Block.FromString (type9s, Block.ROATE_0_90_WITH_FLIP);

    private static string[] type10s = {
	".x",
	"xx"
    };
	private static Block[] type10b = Block.FromString (type10s, Block.ROATE_0_90_WITH_FLIP);

	/// <summary>
	/// Each entry is a group of variants; PatternGenerator shuffles the group order and then the
	/// variants within each group, so these lists set what can be placed, not the order of tries.
	/// </summary>
	private static Block[][] block_easier = {
		type0b,
		type1b,
		type2b1,type10b
	};
	private static Block[][] block_easy = {
		type0b,
		type1b,
		type2b1,
		type3b,type10b
	};
	private static Block[][] block_basic = {
		type1b,
		type2b1,
		type3b,
		type4b,
		type5b1,
		type9b
	};
	private static Block[][] block_normal = {
		type1b,
		type2b2,
		type3b,
		type4b,
		type5b1,
		type6b0,type9b
	};
	private static Block[][] block_hard = {
		type2b2,
		type3b,
		type4b,
		type5b2,
		type6b0,type9b
	};
	private static Block[][] block_harder = {
		type3b,
		type4b,
		type5b2,
		type6b1,
		type9b
	};
	private static Block[][] block_difficult = {
		type3b,
		type4b,
		type5b2,
		type6b1,
		type7b,
		type9b
	};
	private static Block[][] block_expert = {
		type3b,
		type4b,
		type5b2,
		type6b1,
		type7b,
		type8b,
		type9b
	};
	/// <summary>
	/// Indexed by difficulty, from 0 (easiest) to 7.
	/// </summary>
	private static Block[][][] StageType = {
		block_easier,
		block_easy,
		block_basic,
		block_normal,
		block_hard,
		block_harder,
		block_difficult,
		block_expert
	};

	public StageGenerator() {
	}

	public static int GetAllBlockType ()
    {
		// Returns 8, the number of difficulty sets.
		return StageType.Length;
	}

		//use this!
	public static IEnumerator CreateStage (bool canEnd, int seed, int[] blockStage, int DeepEachStage)
    {
        // Reseeding here makes the same seed and blockStage give the same sequence of grids.
        PatternGenerator.ResetSeed(seed);

        PatternGenerator g = new PatternGenerator();
        foreach(int stage in blockStage)
        {
            int choose = stage;
            // Example: a stage of 10 is clamped to 7, the last set.
            if (choose >= GetAllBlockType())
            {
                choose = GetAllBlockType() - 1;
            }

            Block[][] thisBlock = StageType[choose];
            // The same generator is reused for every stage.
            int[][] p = g.GenerateOne(W, DeepEachStage, thisBlock);

            yield return p;
        }

        // Endless mode keeps yielding from the last listed level forever, clamped as above.
        if (!canEnd)
        {
            // blockStage must be non-empty here, since its last entry is read.
            Block[][] lastBlock = StageType[Mathf.Min(blockStage[blockStage.Length - 1], GetAllBlockType() - 1)];
            while (true)
            {
                int[][] p = g.GenerateOne(W, DeepEachStage, lastBlock);
                yield return p;
            }
        }
	}

	public static IEnumerator NonEndlessStage(int seed, int[] blockStage, int DeepEachStage)
	{
		PatternGenerator.ResetSeed (seed);

		PatternGenerator g = new PatternGenerator();
		foreach(int stage in blockStage)
		{
			// No clamping here, so an index of 8 or more throws.
			Block[][] thisBlock = StageType[stage];
			int[][] p = g.GenerateOne(W, DeepEachStage, thisBlock);
			List<int> pattern = CoreTools.Converter.GetPattern(p);
			yield return pattern;
		}
	}

	public static IEnumerator EndlessStage(int seed, int[] blockStage, int DeepEachStage)
	{
		PatternGenerator.ResetSeed (seed);

		PatternGenerator g = new PatternGenerator();
		foreach(int stage in blockStage)
		{
			Block[][] thisBlock = StageType[stage];
			int[][] p = g.GenerateOne(W, DeepEachStage, thisBlock);
			List<int> pattern = CoreTools.Converter.GetPattern(p);
			yield return pattern;
		}
		// The endless tail uses the last entry's set and needs blockStage to be non-empty.
		Block[][] lastBlock = StageType[blockStage[blockStage.Length - 1]];

		while( true )
		{
			int[][] p = g.GenerateOne(W, DeepEachStage, lastBlock);
			List<int> pattern = CoreTools.Converter.GetPattern(p);
			yield return pattern;
		}
	}
}
