/*
 * Marks obstacles at a fixed row spacing across successive pattern chunks: every n_height rows, it
 * picks one block id at random from that row and sets that id's entry in the obstacle array to
 * obstacle_id. height_left carries the remaining spacing from one call to the next, so the spacing
 * continues across chunk boundaries.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using System;

public class InternalObstacleGenrate : IInternalObstacleGenerator
{
    /// <summary>
    /// The generator is static, so building a new instance reseeds it for every instance.
    /// </summary>
    static System.Random rand;
    int obstacle_id;
    int n_height;
    int height_left;

    public InternalObstacleGenrate(int seed, int ob_id, int n_h)
    {
        rand = new System.Random(seed);
        this.obstacle_id = ob_id;
        this.n_height = n_h;
        this.height_left = n_height;
    }

    int NextInt()
	{
		return rand.Next();
	}

    public void ModifyInternalObstacle(int[] obstacle, int[][] block_pattern)
    {
        int H = block_pattern.Length;
        int index = 0;

        // Example: n_height 3, height_left 3, H 5 marks row 3 and leaves height_left 1; the next
        // 5-row chunk then marks its row 1, which is three rows after the earlier mark.
        while (height_left < H - index)
        {
            index += height_left;
            height_left = n_height;
            int[] curLine = block_pattern[index];

            List<int> rowIds = new List<int>();

            for (int c = 0; c < curLine.Length; c++)
            {
                int cell = curLine[c];

                if (!rowIds.Contains(cell))
                    rowIds.Add(cell);
            }
            
            // Ids are de-duplicated first, so a block with more cells in the row is not more
            // likely to be picked; obstacle must be indexable by every id.
            int pickedId = rowIds[NextInt() % rowIds.Count];
            obstacle[pickedId] = obstacle_id;
        }

        if (H - index > 0)
            height_left -= (H - index);
    }
}
