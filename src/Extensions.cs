using UnityEngine;

public static class Extensions
{
	/// <summary>
	/// A random element of the array; the default value (null) when it is empty.
	/// </summary>
	public static T GetRandomItem<T>(this T[] _array)
	{
		if (null == _array || 0 == _array.Length) {
			return default(T);
		}
		return _array[Random.Range(0, _array.Length)];
	}

	/// <summary>
	/// The clip frame the animation state is at.
	/// </summary>
	public static int GetFrame(this AnimationState _state)
	{
		return (int)(_state.time * _state.clip.frameRate);
	}
}
