using UnityEngine;

/// <summary>
/// The base class for popups that is used to display game information. Example: result popup, level up popup.
/// </summary>
public class GamePlayPopup : Popup
{
	/// <summary>
	/// Fetched once in Awake; this is null if GamePlayAttribute does not exist yet, and then no
	/// state changes are received.
	/// </summary>
	protected GamePlayAttribute gameData { get; private set; }

	protected PlayerScore playerScore { get; private set; }

	protected override void Awake ()
	{
		base.Awake();

		gameData = GamePlayAttribute.instance;
		// Same shared PlayerScore name as GamePlayUI, so both read one score object.
		playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");
		if (null != gameData)
		{
			gameData.onStateChange += OnGameStateChange;
		}
	}

	protected virtual void OnDestroy()
	{
		
	}

	protected virtual void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{

	}
}
