/*
 * Shared scene ids, NGUI color markup, tag names, layer lookups and score limits.
 */
using UnityEngine;

public static class Global
{
	public enum Scene
	{
		START_SCREEN,
		GAMEPLAY,
		ME_SHOP,
		MAX
	}

	public static class NGUIColorTag
	{
		/// <summary>
		/// NGUI inline markup: a bracketed hex color starts colored text and END restores the
		/// previous color.
		/// </summary>
		public const string GREEN = "[51B93C]";
		public const string ORANGE = "[FFCC00]";
		public const string END = "[-]";
	}

	public const string PLAYER_TAG = "Player";
	public const string OBSTACLE_TAG = "Obstacle";
	public const string LADDER_TAG = "Ladder";
	public const string ITEM_TAG = "Item";

	/// <summary>
	/// Ladders count as obstacles as well.
	/// </summary>
	public static bool IsObstacleTag(string _tag)
	{
		return OBSTACLE_TAG == _tag || LADDER_TAG == _tag;
	}

	/// <summary>
	/// Each layer getter looks the name up on every access; Unity returns -1 for a name with no
	/// layer defined.
	/// </summary>
	public static int playerLayer
	{
		get{ return LayerMask.NameToLayer(PLAYER_TAG); }
	}

	public static int obstacleLayer
	{
		get{ return LayerMask.NameToLayer(OBSTACLE_TAG); }
	}

	public static int rollLayer
	{
		get{ return LayerMask.NameToLayer("Roll"); }
	}

	public static int wallLayer
	{
		get{ return LayerMask.NameToLayer("Wall"); }
	}

	public static int popupLayer
	{
		get{ return LayerMask.NameToLayer("Popup"); }
	}

	public static int uiLayer
	{
		get{ return LayerMask.NameToLayer("UI"); }
	}

	public static int waterLayer
	{
		get{ return LayerMask.NameToLayer("Water"); }
	}

	public static int stopperLayer
	{
		get{ return LayerMask.NameToLayer("Stopper"); }
	}
		
	public const string GAMECENTER_LEADERBOARD_ID = "highscore";
	public const int MAX_HIGHSCORE = 1000000;
	public const int MAX_DISTANCE = 1000000;
}
