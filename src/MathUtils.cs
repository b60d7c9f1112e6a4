using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// a >= b, where values within float tolerance count as equal.
	/// </summary>
	public static bool GreaterOrEqual(float _a, float _b)
	{
		return _a > _b || Mathf.Approximately(_a, _b);
	}
}
