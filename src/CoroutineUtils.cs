using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
	/// <summary>
	/// Waits in real time, so the wait ignores Time.timeScale.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float _seconds)
	{
		float end = Time.realtimeSinceStartup + _seconds;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
	}
}
