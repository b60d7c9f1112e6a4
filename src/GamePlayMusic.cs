/*
 * Drives gameplay audio from game state changes registered in Awake. Entering PLAY starts the
 * music. Entering RETRY plays a whistle and starts a timer for a countdown warning. Leaving RETRY
 * removes that timer and stops the countdown sound.
 */
using UnityEngine;
using ZenvaVio;

public class GamePlayMusic : CustomBehaviour
{
	[SerializeField] private string m_gamePlayMusic = "BGM_GAME";
	[SerializeField] private string m_retrySoundFx = "UI_WHISTLE_CONTINUE";
	[SerializeField] private string m_warningSoundFx = "UI_COUNTDOWN";
	[SerializeField] private float m_warningStartTime = 5.0f;
	private Timer m_warningTimer;

	private void Awake()
	{
		if ( null != GamePlayAttribute.instance )
		{
			GamePlayAttribute.instance.onStateChange += OnGameStateChange;
		}
	}

	private void OnDestroy()
	{
		if ( null != m_warningTimer ) Destroy(m_warningTimer.gameObject);
	}

	private void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		if ( GamePlayAttribute.GameState.PLAY == _next )
		{
			// Resuming from PAUSE, or entering PLAY while the track is already playing, leaves the
			// music alone.
			if ( _prev != GamePlayAttribute.GameState.PAUSE && !SoundPlayer.IsBgmPlaying(m_gamePlayMusic))
			{
				SoundPlayer.PlayBgm(m_gamePlayMusic, false);
			}		
		}
		else if ( GamePlayAttribute.GameState.RETRY == _next )
		{
			SoundPlayer.PlaySfx(m_retrySoundFx);
			if ( null != GameController.instance )
			{
				// The warning fires m_warningStartTime seconds before the retry wait ends; with a
				// 10 s wait and the default 5 s it fires after 5 s.
				float waitTime = GameController.instance.retryWaitTime - m_warningStartTime;
				m_warningTimer = Timer.GetTimer("Warning Timer");
				m_warningTimer.onFinishCallback += PlayWarningSound;
				m_warningTimer.CountDown(waitTime);
			}
		}

		// This runs after the _next branch, so a move from RETRY to PLAY both starts the music and
		// clears the timer.
		if ( GamePlayAttribute.GameState.RETRY == _prev )
		{
			if ( null != m_warningTimer ) Destroy(m_warningTimer.gameObject);
			m_warningTimer = null;
			SoundPlayer.StopSfx(SoundFx.COUNT_DOWN);
		}
	}

	private void PlayWarningSound()
	{
		// Plays only if the game is still in RETRY when the timer finishes.
		if ( GamePlayAttribute.GameState.RETRY == GamePlayAttribute.instance.gameState )
		{
			SoundPlayer.PlaySfx(m_warningSoundFx);
		}
	}
}
