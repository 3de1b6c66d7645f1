/*
 * Turns shapes drawn as rows of text, where 'x' marks a filled cell, into Block objects that hold
 * each cell's offset and how far the shape reaches. FromString decides which variants to build
 * from a bit mask: it rotates or mirrors the string rows with FlipV and Rotate90, then converts
 * each result with FromString1. Offsets are measured from the leftmost 'x' of the top row, so a
 * placer can anchor a block at that cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block
{
	/// <summary>
	/// NeedLeft and NeedRight are how many columns the cells reach left and right of the anchor
	/// column; NeedDown is the row count minus one, the reach below the anchor row.
	/// </summary>
	public int NeedLeft = 0, NeedRight = 0, NeedDown = 0;
	/// <summary>
	/// Cell offsets: X is relative to the anchor column and may be negative; Y is the row index
	/// counted from the top, so it is never negative.
	/// </summary>
	public Point[] List = null;

	public const int NORMAL = 0;
	public const int ROTATE_90 = 1;
	public const int ROTATE_180 = 2;
	public const int ROTATE_270 = 4;
	public const int FLIP_V = 8;
	public const int FLIP_ROTATE_90 = 16;
	public const int FLIP_ROTATE_180 = 32;
	public const int FLIP_ROTATE_270 = 64;
	/// <summary>
	/// Flags combine by OR: ALL (7) is the three rotations, ALL_WITH_FLIP (127) is all seven flags,
	/// and ROATE_0_90_WITH_FLIP (25 = 1+8+16) is ROTATE_90, FLIP_V and FLIP_ROTATE_90.
	/// </summary>
	public const int ALL = 7;
	public const int ALL_WITH_FLIP = 127;
    public const int ROATE_0_90 = 1;
    public const int ROATE_0_90_WITH_FLIP = 25;

    public class Point
	{
		public int X = 0, Y = 0;

		public Point()
		{
			X = 0;
			Y = 0;
		}

		public Point(int x,int y)
		{
			this.X = x;
			this.Y = y;
		}
	}

	public static Block[] FromString(string[] prototype , int mode )
	{
		List<Block> list = new List<Block>();
		// The unrotated shape is added first whatever the mode, so NORMAL (0) yields exactly one
		// block; variants are added in flag order with no check for duplicate shapes.
		list.Add (FromString1 (prototype));
		if ((mode & ROTATE_90) != 0)
		{
			list.Add (FromString1 (Rotate90 (prototype)));
		}
		if( (mode & ROTATE_180) != 0 )
		{
			list.Add (FromString1 (Rotate180 (prototype)));
		}
		if( (mode & ROTATE_270) != 0 )
		{
			list.Add (FromString1 (Rotate270 (prototype)));
		}
		if( (mode & FLIP_V) != 0 )
		{
			list.Add (FromString1 (FlipV (prototype)));
		}
		if( (mode & FLIP_ROTATE_90) != 0 )
		{
			list.Add (FromString1 (Rotate90 (FlipV (prototype))));
		}
		if( (mode & FLIP_ROTATE_180) != 0 )
		{
			list.Add (FromString1 (Rotate180 (FlipV (prototype))));
		}
		if( (mode & FLIP_ROTATE_270) != 0 )
		{
			list.Add (FromString1 (Rotate270 (FlipV (prototype))));
		}
		return list.ToArray ();
	}

	private static Block FromString1(string[] prototype)
	{
		// FromString1 throws if the rows differ in length or if any row or column has no 'x', so a
		// prototype cannot have blank margins.
		int width = prototype[0].Length;
		int height = prototype.Length;
		for (int i = 0; i < height; i ++)
		{
			if( prototype[i].Length != width )
			{
				throw new System.Exception("Invalid BlockInfo prototype");
			}
			bool found = false;
			for(int j = 0 ; j < width ; j ++ )
			{
				if( prototype[i][j] == 'x' )
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				throw new System.Exception("Invalid BlockInfo prototype");
			}
		}
		for (int i = 0; i < width; i ++)
		{
			bool found = false;
			for(int j = 0 ; j < height ; j ++ )
			{
				if( prototype[j][i] == 'x' )
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				throw new System.Exception("Invalid BlockInfo prototype");
			}
		}
		// The anchor is the first 'x' of the top row, and every cell offset is taken from it.
		int centerX = -1;
		for (int i = 0; i < width; i ++)
		{
			if( prototype[0][i] == 'x')
			{
				centerX = i;
				break;
			}
		}
		if (centerX < 0)
		{
			throw new System.Exception("Invalid BlockInfo prototype");
		}
		List<Point> list = new List<Point> ();
		int left = 0, right = 0;
		for (int i = 0; i < height; i ++)
		{
			string str = prototype[i];
			for( int j = 0 ; j < width ; j ++ )
			{
				if( str[j] != 'x' )
				{
					continue;
				}
				// Example: ".x." over "xxx" gives centerX 1 and cells (0,0), (-1,1), (0,1), (1,1),
				// so NeedLeft 1, NeedRight 1 and NeedDown 1.
				int fromCenter = j - centerX;
				if(fromCenter < left)
				{
					left = fromCenter;
				}
				if(fromCenter > right)
				{
					right = fromCenter;
				}
				list.Add(new Point(fromCenter, i));
			}
		}
		Block ret = new Block ();
		ret.NeedLeft = -left;
		ret.NeedRight = right;
		ret.NeedDown = height - 1;
		ret.List = list.ToArray ();
		return ret;
	}

	//////////////////////////////////////////////////////////////////////////
	////                  Prototype - rotate & flip  functions           ////
	//////////////////////////////////////////////////////////////////////////

	private static string[] FlipV(string[] prototype)
	{
		// Reverses every row, which mirrors the shape left to right.
		int height = prototype.Length;
		string[] ret = new string[height];
		for(int i = 0 ; i < height ; i ++ )
		{
			char[] a = prototype[i].ToCharArray();
			System.Array.Reverse(a);
			ret[i] = new string(a);
		}
		return ret;
	}

	/// <summary>
	/// Builds one output row per input column, reading that column from the bottom row up, which
	/// turns the shape a quarter turn clockwise; e.g. "xxx","x.." becomes "xx",".x",".x".
	/// </summary>
	private static string[] Rotate90(string[] prototype)
    {
        int width = prototype[0].Length;
        int height = prototype.Length;
        string[] newBlock = new string[width];

        for (int h = 0; h < height; ++h)
        {
            for (int w = 0; w < width; ++w)
            {
                if (h == 0)
                {
                    newBlock[w] = string.Empty;
                }

                newBlock[w] += prototype[(height - h) - 1][w];
            }
        }

        return newBlock;
    }

    private static string[] Rotate180(string[] prototype)
    {
        // The 180 and 270 degree turns are just repeated quarter turns.
        return Rotate90(Rotate90(prototype));
    }

    private static string[] Rotate270(string[] prototype)
    {
        return Rotate90(Rotate90(Rotate90(prototype)));
    }
}
