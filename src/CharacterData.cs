/*
 * Holds a character's movement vector, lane flag and state, and lets callers lock state changes so
 * that a requested state waits in a pending slot until the lock is lifted.
 */
using System;

using UnityEngine;

using ZenvaVio;

public class CharacterData : CustomBehaviour {
	#region Inner Classes & Enums
	public enum State {
		NONE		= -1,

		RUN			= 0,
		JUMP		= 1,
		DODGE		= 2,
		ROLL		= 3,
		HIT			= 4,
		DEAD		= 5,
		OVER		= 6,
		FLY			= 7,
		KICK		= 8,
		ROCKET		= 9,

		MAX
	}
	#endregion

	public Action<State, State>	onStateChange;

	public Vector3				moveVec;

	private State				m_state				= State.NONE;
	private State				m_prevState			= State.NONE;
	private State				m_nextState			= State.NONE;

	public bool isOnLane { get; set; }

	public State state {
		get { return m_state; }
		set {
			// While locked, the request is stored and the component enabled so Update retries it
			// each frame; an unlocked change disables it again and reports the previous and new
			// state.
			if(lockState) {
				m_nextState = value;
				enabled = true;
			}
			else {
				Debug.Log(gameObject + " has changed from state " + m_state + " to " + value);

				m_prevState = m_state;
				m_state		= value;
				m_nextState	= State.NONE;
				enabled		= false;

				if(null != onStateChange) {
					onStateChange(m_prevState, m_state);
				}
			}
		}
	}

	public bool lockState { get; set; }

	public void Reset() {
		// The lock is cleared first so the NONE assignment takes effect at once instead of being
		// deferred.
		lockState = false;
		state = State.NONE;
		moveVec = Vector3.zero;

		isOnLane = true;
	}

	private void Update() {
		if(m_nextState != State.NONE && !lockState) {
			state = m_nextState;
		}
	}
}
