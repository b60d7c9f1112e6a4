/*
 * Message names for the player flying and landing events.
 */
using UnityEngine;

public static class GamePlayMessage
{
	public static string PLAYER_FLYING = "player_flying";
	public static string PLAYER_LANDING = "player_landing";
}
