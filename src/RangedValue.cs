/*
 * Two serializable IRangeValue types turn a fraction t into a value. RangedValue interpolates
 * between a stored min and max. RangedValueMany places its values at equal spacing across 0..1 and
 * interpolates between the two neighbours around t.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class RangedValue : IRangeValue
{
	[SerializeField] float m_min;
	[SerializeField] float m_max;

	public RangedValue(float _min, float _max)
	{
		m_min = _min;
		m_max = _max;
	}

	public RangedValue(int _min, int _max) : this((float)_min, (float)_max) { }

	public float min { get { return m_min; } }
	public float max { get { return m_max; } }
	public float range { get { return max - min; } }

	/// <summary>
	/// Mathf.Lerp clamps _t to 0..1, so results never leave [min, max] when min &lt;= max.
	/// </summary>
	public float Lerp(float _t) { return Mathf.Lerp(min, max, _t); }

}

[System.Serializable]
public class RangedValueMany : IRangeValue
{
	[SerializeField] float[]	values;

	readonly int		groupings;

	public RangedValueMany(params float[] _values)
	{
		int	count	= _values.Length;
		// With n values there are n - 1 segments; for example, three values give two segments of
		// width 0.5.
		groupings	= count - 1;
		values		= new float[count];
		for(int i=0; i<count; ++i)
		{
			values[i]	= _values[i];
		}
	}

	public RangedValueMany(params int[] _values) : this(_values.Select(i => (float)i).ToArray()) { }

	public float Lerp(float _t)
	{
		_t	= Mathf.Clamp01(_t);
		// For values {0,10,20} and t = 0.75: lowerIndex 1, local t (0.75-0.5)/(1-0.5) = 0.5,
		// result 15; for t = 1, lowerIndex 2 is the last index, so it returns 20 directly.
		int	lowerIndex	= (int)(_t * groupings);
		return (lowerIndex == (values.Length - 1)) ?
			values[values.Length - 1] :
			Mathf.Lerp(
				values[lowerIndex],
				values[lowerIndex + 1],
				(_t - (((float)lowerIndex) / groupings)) /
				((((float)lowerIndex + 1) / groupings) - (((float)lowerIndex) / groupings)));
	}


}
