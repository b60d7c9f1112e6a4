using UnityEngine;

public static class PlayerDefaultName
{
	/// <summary>
	/// A name for a new player, e.g. "Runner4821".
	/// </summary>
	public static string Get()
	{
		return "Runner" + Random.Range(1000, 10000);
	}
}
