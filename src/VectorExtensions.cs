/*
 * Vector2Int helpers: a half-open bounds test, and quarter-turn rotations that change the caller's
 * vector through ref.
 */
using UnityEngine;

public static class VectorExtensions
{
	public static bool IsWithinBounds(this Vector2Int _source, Vector2Int from, Vector2Int to)
	{
		// from is inclusive and to is exclusive, so (0,0)..(3,3) accepts 0 to 2 on each axis.
		return (_source.x >= from.x && _source.x < to.x && _source.y >= from.y && _source.y < to.y);
	}

	public static void RotateCW(ref this Vector2Int a)
	{
		int c	= a.x;
		a.x = a.y;
		// For example, (1,0) becomes (0,-1).
		a.y = -c;
	}

	public static void RotateCCW(ref this Vector2Int a)
	{
		int c	= a.x;
		a.x = -a.y;
		a.y = c;
	}
}
