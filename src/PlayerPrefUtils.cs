using UnityEngine;

/// <summary>
/// PlayerPrefs helpers: booleans kept as 0/1 ints, float arrays kept as one key an element.
/// </summary>
public static class PlayerPrefUtils
{
	public static bool GetBool(string _key, bool _defaultValue)
	{
		return 0 != PlayerPrefs.GetInt(_key, _defaultValue ? 1 : 0);
	}

	public static void SetBool(string _key, bool _value)
	{
		PlayerPrefs.SetInt(_key, _value ? 1 : 0);
	}

	/// <summary>
	/// Reads "key_0" .. "key_{count-1}"; missing elements read 0.
	/// </summary>
	public static float[] GetFloatArray(string _key, int _count)
	{
		float[] values = new float[_count];
		for (int i = 0; i < _count; ++i) {
			values[i] = PlayerPrefs.GetFloat(_key + "_" + i);
		}
		return values;
	}
}
