/*
 * Subscribes to game state changes in Start. On entering OVER it sends an analytics event with the
 * final score and reports all achievement progress, skipping any service that has no instance.
 */
using UnityEngine;
using ZenvaVio;

public class UpdateAchievementProgress : MonoBehaviour
{
	private void Start()
	{
		if ( null != GamePlayAttribute.instance )
		{
			GamePlayAttribute.instance.onStateChange += OnGameStateChange;
		}
	}

	private void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		if ( GamePlayAttribute.GameState.OVER == _next )
		{
			if ( null != GoogleAnalyticsManager.instance ) 
				GoogleAnalyticsManager.instance.SendEvent("game", "play", "score", PlayerScore.instance.currentScore);
			if ( null != AchievementManager.instance )
				AchievementManager.instance.ReportAllProgresses();
		}

	}
}
