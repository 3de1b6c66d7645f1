/*
 * Fills a w by h grid completely with block shapes by randomized backtracking, writing each placed
 * block's recursion depth into its cells so that every piece has its own number. Gen places a
 * block at the first empty cell in reading order, FindNextEmpty finds the next such cell, and
 * RandomBlockOrder shuffles the order of tries at each depth. The Random is static and starts
 * null, so ResetSeed must run before GenerateOne, and the same seed and inputs give the same
 * patterns.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatternGenerator
{
	private static System.Random rand ;

	private int w;
	private int h;
	private Block[][] b;
	private int[][] space;

	public static void ResetSeed(){
		// Seeds from the hash of a new GUID, so successive runs differ.
		rand = new System.Random (System.Guid.NewGuid().GetHashCode());
	}

	public static void ResetSeed(int seed){
		rand = new System.Random (seed);
	}

	public int[][] GenerateOne(int width, int height, Block[][] block)
	{
		w = width;
		h = height;
		b = block;
		// -1 marks an empty cell.
		space = new int[h][];
		for (int i = 0; i < h; i ++)
		{
			int[] newLine = new int[w];
			for(int j = 0 ; j < w ; j ++ )
			{
				newLine[j] = -1;
			}
			space[i] = newLine;
		}
		// Gen returns false once the grid is full and true when every option failed, so a true
		// result makes GenerateOne return null.
		if( Gen(0, 0, 0) )
		{
			return null;
		}
		return space;
	}

	private int NextInt()
	{
		return rand.Next();
	}

	/// <summary>
	/// Copies the arrays, so b is left unchanged, then shuffles each variant group and the group
	/// order in place with a Fisher-Yates swap loop.
	/// </summary>
	private Block[][] RandomBlockOrder()
	{
		/* clone */
		int clen = b.Length;
		Block[][] origin = new Block[clen][];
		for (int i = 0; i < clen; ++i)
		{
			origin[i] = new Block[b[i].Length];
			System.Array.Copy(b[i], origin[i], b[i].Length);

			Block[] blocks = origin[i];
			int alen = blocks.Length;
			while( --alen >= 1 )
			{
				int k = NextInt() % (alen + 1);
				if( k == alen )
				{continue;}
				Block ttemp = blocks[k];
				blocks[k] = blocks[alen];
				blocks[alen] = ttemp;
			}
		}

		int ilen = clen;
		while( --ilen >= 1 )
		{
			int k = NextInt() % (ilen + 1);
			if( k == ilen )
			{continue;}
			Block[] temp = origin[k];
			origin[k] = origin[ilen];
			origin[ilen] = temp;
		}
		return origin;
	}

	/// <summary>
	/// Scans the rest of row y from x, then the later rows from column 0.
	/// </summary>
	private bool FindNextEmpty(int x , int y , out int ox , out int oy)
	{
		for (int i = x; i < w; i ++)
		{
			if(space[y][i] < 0)
			{
				ox = i;
				oy = y;
				return true;
			}
		}
		for (int j = y + 1; j < h; j ++ )
		{
			for (int i = 0; i < w; i ++)
			{
				if(space[j][i] < 0)
				{
					ox = i;
					oy = j;
					return true;
				}
			}
		}
		ox = 0;
		oy = 0;
		return false;
	}

	/// <summary>
	/// Checks overlap only; Gen's bounds checks must pass first, or the indexing would go out of
	/// range.
	/// </summary>
	private bool CanPlaceBlock(Block bi, int x, int y)
	{
		foreach(Block.Point p in bi.List)
		{
			int xx = x + p.X;
			int yy = y + p.Y;
			if( space[yy][xx] >= 0 )
			{
				return false;
			}
		}
		return true;
	}

	private void PlaceBlock(Block bi, int x, int y, int deep)
	{
		foreach(Block.Point p in bi.List)
		{
			int xx = x + p.X;
			int yy = y + p.Y;
			space[yy][xx] = deep;
		}
	}

	private void RemoveBlock(Block bi, int x, int y, int deep)
	{
		foreach(Block.Point p in bi.List)
		{
			int xx = x + p.X;
			int yy = y + p.Y;
			space[yy][xx] = -1;
		}
	}

	private bool Gen(int deep, int x , int y)
	{
		Block[][] bs = RandomBlockOrder ();
		for (int i = 0; i < bs.Length; i ++)
		{
			foreach(Block bi in bs[i])
			{
				// Cells before (x,y) in reading order are all full, so the block covering (x,y)
				// must have its top-row leftmost cell there; it spans rows y..y+NeedDown and
				// columns x-NeedLeft..x+NeedRight. Example: the T ".x." over "xxx" cannot be
				// anchored at x=0, since NeedLeft is 1.
				if( y + bi.NeedDown >= h )
				{
					//out of bound
					continue;
				}
				if( x + bi.NeedRight >= w )
				{
					//out of bound
					continue;
				}
				if( x - bi.NeedLeft < 0 )
				{
					//out of bound
					continue;
				}
				if( !CanPlaceBlock(bi, x, y) )
				{
					//test(overlap)
					continue;
				}
				PlaceBlock(bi, x, y, deep);//put blocks
				int nx,ny;
				if( FindNextEmpty(x, y, out nx, out ny) )
				{
					// A false result means the grid is full, and it is passed straight up so the
					// filled grid is kept.
					if( ! Gen(deep +1, nx, ny) ) {
						return false;
					} // add deep
				}
				else
				{
					return false;
				} 
				// Undoes the placement before the next variant is tried.
				RemoveBlock(bi, x, y, deep);
			}
		}
		// Reaching here means no block fitted at (x,y), so the caller backtracks.
		return true;
	}
}
