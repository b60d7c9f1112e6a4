using UnityEngine;

public static class RandomExtension
{
	/// <summary>
	/// A random vector, each component picked between the components of min and max.
	/// </summary>
	public static Vector3 Range(Vector3 _min, Vector3 _max)
	{
		return new Vector3(Random.Range(_min.x, _max.x), Random.Range(_min.y, _max.y), Random.Range(_min.z, _max.z));
	}
}
