using UnityEngine;
using ZenvaVio;

/// <summary>
/// Adds one point each time "start_game" is sent, that is once per run.
/// </summary>
public class RunXTimeAchievement : AchievementLogic
{
	void Awake()
	{
		Messenger.Register( "start_game", OnGameStart );
	}

	void OnDestroy()
	{
		Messenger.Unregister( "start_game", OnGameStart );
	}

	void OnGameStart()
	{
		IncreaseProgress(1);
	}
}
