using ZenvaVio;

/// <summary>
/// Adds one point each time "start_game" is sent, that is once per run, while it is today's challenge.
/// </summary>
public class RunXTimeChallenge : ChallengeLogic
{
	void Awake()
	{
		Messenger.Register( GameController.START_GAME, OnGameStart );
	}

	void OnDestroy()
	{
		Messenger.Unregister( GameController.START_GAME, OnGameStart );
	}

	void OnGameStart()
	{
		IncreaseProgress(1);
	}
}
