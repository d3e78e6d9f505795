/// <summary>
/// A range that can be sampled at a point _t between 0 and 1.
/// </summary>
public interface IRangeValue
{
	float Lerp(float _t);
}
