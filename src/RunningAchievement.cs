/*
 * Tracks running distance for an achievement while gameplay is in the PLAY state. Start waits for
 * GamePlayAttribute, subscribes to its state changes and turns the component off outside PLAY.
 * Each frame in PLAY sets progress to a baseline plus the distance run minus the distance glided.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

public class RunningAchievement : AchievementLogic
{
	protected float m_prevProgress;
	PlayerScore m_playerScore;

	protected PlayerScore playerScore {
		get {
			if ( null == m_playerScore ) {
				m_playerScore = SingletonBehaviour<PlayerScore>.instance;
			}
			return m_playerScore;
		}
	}

	protected IEnumerator Start ()
	{
		while ( null == SingletonBehaviour<GamePlayAttribute>.instance ) {
			yield return null;
		}

		SingletonBehaviour<GamePlayAttribute>.instance.onStateChange += OnGameStateChange;
		if ( SingletonBehaviour<GamePlayAttribute>.instance.gameState != GamePlayAttribute.GameState.PLAY ) {
			enabled = false;
		}
	}

	protected void OnLevelWasLoaded(int _scene)
	{
		Global.Scene currentScene = (Global.Scene)Application.loadedLevel;
		if( currentScene == Global.Scene.GAMEPLAY || currentScene == Global.Scene.GAMEPLAY)
		{
			this.StartCoroutine(Start());
		} else {
			enabled = false;
		}
	}

	protected void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		if ( _next == GamePlayAttribute.GameState.PLAY ) {
			if ( _prev == GamePlayAttribute.GameState.NONE ) {
				// The baseline is taken only when play starts from NONE, so resuming from another
				// state keeps the run's baseline.
				m_prevProgress = achievementData.progress;
			}
			enabled = true;
		} else {
			enabled = false;
		}
	}

	protected virtual void Update ()
	{
		if (null == playerScore) {
			return;
		}

		//update the progress by calculating any distance
		float progress = m_prevProgress + playerScore.distance - playerScore.glideDistance;
		// Example: baseline 100, distance 250.7 and glide 50.2 give 300.5, stored as 300; crossing
		// a target here fires the unlock.
		achievementData.progress = (int)progress;
	}
}
