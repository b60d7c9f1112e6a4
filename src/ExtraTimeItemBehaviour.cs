/*
 * Runs an extra-time period: once enabled, it waits for the game to move from RETRY to RESULT or
 * OVER, resumes play, and after the countdown ends runs a timed effect that finally ends the game.
 * OnEnable subscribes to game state changes and announces the purchase. OnGameStateChanged sets
 * m_start and registers for the countdown-end message. OnCountDownEnd then starts the
 * OnItemCollected coroutine, which waits out the effect and calls Stop. Stop halts the player and
 * controller, shows the end message, schedules End after three seconds and disables the component,
 * whose OnDisable removes both subscriptions.
 */
using System.Collections;
using ZenvaVio;
using UnityEngine;

public class ExtraTimeItemBehaviour : ItemBehaviour {
	public const string EXTRA_TIME_PURCHASED = "extra_time_purchased";
	public const string EXTRA_TIME_STARTED = "extra_time_started";

	[SerializeField]
	private bool m_start = false;
	
	protected override void OnEnable() {
		base.OnEnable();
		// Without both singletons the component switches itself off before subscribing or
		// announcing the purchase.
		if (null == SingletonBehaviour<GamePlayAttribute>.instance || null == SingletonBehaviour<ItemManager>.instance) {
			enabled = false;
			return;
		}
		// Cleared on each enable, so the effect only runs after a qualifying state change seen
		// during this enable.
		m_start = false;
		SingletonBehaviour<GamePlayAttribute>.instance.onStateChange += OnGameStateChanged;
		Messenger.Invoke(EXTRA_TIME_PURCHASED);
	}

	private void OnGameStateChanged(GamePlayAttribute.GameState prev, GamePlayAttribute.GameState next) {
		if (null == SingletonBehaviour<GameController>.instance) {
			return;
		}
		// Only a change out of RETRY into RESULT or OVER starts extra time; RETRY to PLAY, for
		// example, does nothing.
		bool retrying = GamePlayAttribute.GameState.RETRY == prev;
		bool done = next == GamePlayAttribute.GameState.RESULT
			|| GamePlayAttribute.GameState.OVER == next;

		if(retrying && done){
			SingletonBehaviour<GameController>.instance.FadeOutAndResume();
			m_start = true;
			// The countdown-end handler is registered only once extra time has begun, and is
			// removed in OnDisable.
			Messenger.Register(GameController.COUNTDOWN_END, OnCountDownEnd);
			string msg = Localization.TryGet("MSG_CONTINUE_EXTRA_TIME");
			Messenger<string, float>.Invoke("notif_display", msg, 0.5f);
			Messenger.Invoke(EXTRA_TIME_STARTED);
		}
	}

	private void OnCountDownEnd() {
		// Unity's overloaded equality makes this true for a destroyed component whose handler is
		// still registered with Messenger.
		if(null == this) {
			return;
		}
		if(!m_start) {
			return;
		}
		// Started by name so that OnPlayerStateChanged can cancel it with
		// StopCoroutine("OnItemCollected").
		StartCoroutine("OnItemCollected");
	}

	protected override IEnumerator OnItemCollected() {
		if(m_itemData == null || !m_start) {
			yield break;
		}

		if(onEffectStart != null) {
			onEffectStart(m_itemData, m_itemData.effectDuration);
		}

		// With effectDuration 10 and m_warningTime 3, this waits 7 seconds, raises
		// onEffectAlmostStop, then waits 3 more. A warning time of zero or at least the duration
		// waits the full 10 seconds with no warning.
		if(0.0f < m_warningTime && m_warningTime < m_itemData.effectDuration) {
			yield return new WaitForSeconds(m_itemData.effectDuration - m_warningTime);
			if(onEffectAlmostStop != null) {
				onEffectAlmostStop(m_itemData);
			}
			yield return new WaitForSeconds(m_warningTime);
		} else {
			yield return new WaitForSeconds(m_itemData.effectDuration);
		}

		Stop();
	}

	public void Stop() {
		if(onEffectStop != null) {
			onEffectStop(m_itemData);
		}

		if(null != m_player) {
			m_player.Stop();
		}

		if(null != SingletonBehaviour<GameController>.instance) {
			SingletonBehaviour<GameController>.instance.Stop();
			string msg = Localization.TryGet("MSG_GAME_END");
			Messenger<string, float>.Invoke("notif_display", msg, 3);
			// The 3-second delay matches how long the end message is shown.
			StartCoroutine(EndGame(3));
		}

		SoundPlayer.PlaySfx(SoundFx.WHISTLE);

		enabled = false;
	}

	private IEnumerator EndGame(float delay) {
		yield return new WaitForSeconds(delay);
		SingletonBehaviour<GameController>.instance.End();
	}

	protected override void OnPlayerStateChanged(CharacterData.State _prev, CharacterData.State _next) {
		// A death before extra time has started is ignored, so it does not end the game through
		// this item.
		if(!m_start) {
			return;
		}
		
		if(_next == CharacterData.State.DEAD) {
			StopCoroutine("OnItemCollected");
			Stop();
		}
	}

	protected override void OnDisable() {
		base.OnDisable();

		if(null != SingletonBehaviour<GamePlayAttribute>.instance) {
			SingletonBehaviour<GamePlayAttribute>.instance.onStateChange -= OnGameStateChanged;
		}
		
		Messenger.Unregister(GameController.COUNTDOWN_END, OnCountDownEnd);
	}
}
