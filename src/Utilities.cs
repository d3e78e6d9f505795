/*
 * Static helpers for enum lookup, random picks, list searching and mapping, Spine and tk2d clip
 * queries, DOTween alpha fades, coroutine stopping, invisible level walls, and BinaryFormatter
 * round-trips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

using DG.Tweening;

using Spine;

using Spine.Unity;

using Random = UnityEngine.Random;

using System.Runtime.Serialization.Formatters.Binary;

public static class Utilities
{

	public delegate T2 FuncCallback<T1,T2>(T1 _input);

    public static IEnumerable<T> GetValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    public static T RandomEnum<T>()
    {
        Array values = Enum.GetValues(typeof(T));

        // The integer Random.Range excludes its upper bound, so any entry of Enum.GetValues can be
        // picked.
        return (T)values.GetValue(Random.Range(0, values.Length));
    }

    public static int GetIndex<T>(T _enum)
    {
        // Gives the position in Enum.GetValues order, or -1 when the value is not a defined
        // member.
        return Array.IndexOf(Enum.GetValues(_enum.GetType()), _enum);
    }

    public static T GetEnum<T>(int _index)
    {
        return (T)Enum.GetValues(typeof(T)).GetValue(_index);
    }

	public static T GetEnum<T>(string _enum)
	{
		return (T) Enum.Parse(typeof(T), _enum);
	}

	/// <summary>
	/// Left-pads the count with zeros up to _textLength before adding any x, so 7 with length 3 and
	/// _addX gives "x007". Longer numbers are never truncated.
	/// </summary>
	public static string FormatTextForCount(uint _count, int _textLength, bool _addX)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(_count);
		while(builder.Length < _textLength)
		{
			builder.Insert(0,0);
		}
		if(_addX)
		{
			builder.Insert(0,'x');
		}
		return builder.ToString();
	}

    public static bool HasClip(this SkeletonAnimation spineAnim, string _clip)
    {
        return spineAnim.AnimationState.Data.SkeletonData.FindAnimation(_clip) != null;
    }

    public static float GetTimeForClip(this SkeletonAnimation spineAnim, string _clip)
    {
        // Callers should check HasClip first, because a missing clip gives no animation to read
        // Duration from.
        return spineAnim.AnimationState.Data.SkeletonData.FindAnimation(_clip).Duration;
    }

    public static bool HasClip(this tk2dSpriteAnimator anim, string _clip)
    {
        return anim.GetClipByName(_clip) != null;
    }

    public static float GetTimeForClip(this tk2dSpriteAnimator anim, string _clip)
    {
        tk2dSpriteAnimationClip clip = anim.GetClipByName(_clip);
        // The duration is the frame count divided by the playback rate; for example, 12 frames at
        // 24 fps give 0.5 seconds.
        return (clip.frames.Length / clip.fps);
    }

    public static Tweener DOFade(this SkeletonRenderer _skel, float _endvalue, float _duration, int _loops, LoopType _loopType)
    {
        // The getter and setter lambdas let DOTween animate the skeleton's alpha channel directly.
        return DOTween.To(
            () => _skel.skeleton.A,
            (a) => _skel.skeleton.A = a,
            _endvalue,
            _duration)
        .SetLoops(_loops, _loopType);
    }

	/// <summary>
	/// Taking the routine by ref clears the caller's field, so later calls do nothing.
	/// </summary>
	public static void SafeStopCoroutine(this MonoBehaviour _self, ref Coroutine _routine)
	{
		if(_routine != null)
		{
			_self.StopCoroutine(_routine);
			_routine	= null;
		}
	}

	public static string URLAntiCacheRandomizer(this string url)
	{
		string rdmVariable = "";
		// Each draw is between 1000000 and 7999999, so the parameter is two seven-digit numbers
		// joined into fourteen digits.
		rdmVariable += Random.Range (1000000, 8000000);
		rdmVariable += Random.Range (1000000, 8000000);
		return url + "?p=" + rdmVariable;
	}
	public static bool FiftyFifty { get { return Random.value <= 0.5f; } }

	public static T RandomElement<T>(this IList<T> _self)
	{
		// An empty list returns default(T) instead of throwing.
		return _self.Count > 0 ? _self[Random.Range(0,_self.Count)] : default(T);
	}

	public static int IndexOf<T>(this IList<T> _self, T _value)
	{
	    for (int i = 0; i < _self.Count; i++)
	    {
	    	// The static object.Equals handles null on either side and uses the element's own
	    	// Equals override.
	    	if(Equals(_self[i], _value))
	    	{
	    		return i;
	    	}
	    }

	    return -1;
	}

	public static bool Contains<T>(this IList<T> _self, T _value)
	{
		return _self.IndexOf(_value) != -1;
	}

	/// <summary>
	/// Every element is scanned, so the result counts all matches, not just the first.
	/// </summary>
	public static int Count<T>(this IList<T> _self, T _value)
	{
		int count	= 0;
		foreach(T t in _self)
		{
			if(Equals(t, _value))
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// Builds a new list in the source order, leaving the input unchanged.
	/// </summary>
	public static List<T2> Map<T1,T2>(this IList<T1> _self, FuncCallback<T1, T2> _mapping)
	{
		List<T2>	output	= new List<T2>();
		foreach(T1 _i in _self)
		{
			output.Add( _mapping.Invoke(_i));
		}
		return output;
	}


	/// <summary>
	/// Each box is 100 units thick and centred 50 units past one edge, so its inner face lies on
	/// that edge; for example, min.x = -10 gives a left box spanning -110 to -10. The side boxes
	/// match the bounds' height and the top and bottom boxes match its width.
	/// </summary>
	public static void AddBoxOutsideBounds(Collider2D _edgeBounds, string _layer)
	{
		//Add box2ds outside of the level so no one can leave the game.
		Bounds bounds = _edgeBounds.bounds;
		Vector3 center = bounds.center;
		Vector3 size = bounds.size;
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;

		GameObject level = new GameObject("env bounds");
		level.layer = LayerMask.NameToLayer(_layer);

		//Give the level the same transform
		level.transform.SetParent(_edgeBounds.transform);
		// Box offsets are taken from the world-space bounds centre, so the child is placed at
		// Constants.v2Zero for the offsets to be measured from there.
		level.transform.position = Constants.v2Zero;

		//Add 4 boxes
		BoxCollider2D box;
		Vector3 pos;

		box = level.gameObject.AddComponent<BoxCollider2D>();
		pos = center;
		pos.x = min.x - 50f;
		box.size = new Vector2(100f, size.y);
		box.offset = pos;

		box = level.gameObject.AddComponent<BoxCollider2D>();
		pos = center;
		pos.x = max.x + 50f;
		box.size = new Vector2(100f, size.y);
		box.offset = pos;

		box = level.gameObject.AddComponent<BoxCollider2D>();
		pos = center;
		pos.y = max.y + 50f;
		box.size = new Vector2(size.x, 100f);
		box.offset = pos;
		

		box = level.gameObject.AddComponent<BoxCollider2D>();
		pos = center;
		pos.y = min.y - 50;
		box.size = new Vector2(size.x, 100f);
		box.offset = pos;
	}

	public static void SetPhysicsMaterialForBoxColliders(Collider2D[] _boxes, PhysicsMaterial2D _pMat)
	{
		//Set the physics material
		foreach(Collider2D c in _boxes)
		{
			// Only colliders without a material are filled, so existing assignments are kept.
			if(c.sharedMaterial == null)
			{
				c.sharedMaterial = _pMat;
			}
		}
	}

	#region serialization
	/// <summary>
	/// call like:
	/// 
	/// byte[] something = Utilities.ObjectToByteArray(someObject);
	/// 
	/// and later:
	/// SomeType restored = Utilities.ByteArrayToObject<SomeType>(someBytes);
	/// </summary>
	public static byte[] ObjectToByteArray<T>(T obj, BinaryFormatter binFormatter = null)
	{
		if(binFormatter == null)
		{
			binFormatter = new BinaryFormatter();
		}
		MemoryStream memStream = new MemoryStream();
		binFormatter.Serialize(memStream, obj);

		// ToArray copies everything written, whatever the stream's current position.
		return memStream.ToArray();
	}

	public static T ByteArrayToObject<T>(byte[] arrBytes, BinaryFormatter binFormatter = null)
	{
		MemoryStream memStream = new MemoryStream();
		if(binFormatter == null)
		{
			binFormatter = new BinaryFormatter();
		}
		memStream.Write(arrBytes, 0, arrBytes.Length);
		// Writing leaves the stream at its end, so it is rewound before Deserialize reads from the
		// start.
		memStream.Seek(0, SeekOrigin.Begin);
		// The cast throws if the stored object is not a T.
		return (T) binFormatter.Deserialize(memStream);
	}
	#endregion
}
