/*
 * Holds readonly copies of Unity's common vector values, read once when the type is initialized,
 * plus all-minus-one variants for each vector type.
 */
using UnityEngine;

public static class Constants 
{
	//vector3
	public static readonly Vector3 v3One = Vector3.one;
	/// <summary>
	/// Scaling one by -1 gives (-1, -1, -1); the 2D variants below follow the same rule.
	/// </summary>
	public static readonly Vector3 v3N_One = Vector3.one * -1f;
	public static readonly Vector3 v3Zero = Vector3.zero;
	/// <summary>
	/// Up is (0, 1, 0) and Forward is (0, 0, 1) along Unity's axes.
	/// </summary>
	public static readonly Vector3 v3Up = Vector3.up;
	public static readonly Vector3 v3Down = Vector3.down;
	public static readonly Vector3 v3Left = Vector3.left;
	public static readonly Vector3 v3Right = Vector3.right;
	public static readonly Vector3 v3Forward = Vector3.forward;
	public static readonly Vector3 v3Back = Vector3.back;
	//vector2
	public static readonly Vector2 v2One = Vector2.one;
	public static readonly Vector2 v2N_One = Vector2.one * -1f;
	public static readonly Vector2 v2Zero = Vector2.zero;
	public static readonly Vector2 v2Up = Vector2.up;
	public static readonly Vector2 v2Down = Vector2.down;
	public static readonly Vector2 v2Left = Vector2.left;
	public static readonly Vector2 v2Right = Vector2.right;
	//vector2Int
	public static readonly Vector2Int v2iOne = Vector2Int.one;
	/// <summary>
	/// Vector2Int scales by an int, so this is (-1, -1) with integer components.
	/// </summary>
	public static readonly Vector2Int v2iN_One = Vector2Int.one * -1;
	public static readonly Vector2Int v2iZero = Vector2Int.zero;
	public static readonly Vector2Int v2iUp = Vector2Int.up;
	public static readonly Vector2Int v2iDown = Vector2Int.down;
	public static readonly Vector2Int v2iLeft = Vector2Int.left;
	public static readonly Vector2Int v2iRight = Vector2Int.right;
}
