/*
 * Adds one progress point for each game-start message, listening from Awake until OnDestroy.
 */
using UnityEngine;
using ZenvaVio;

public class RunXTimeAchievement : AchievementLogic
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
