/*
 * Keeps the referee trailing the player along z through a small phase machine. FOLLOW holds it a
 * fixed distance behind for m_followTime, RETREAT eases it farther back and then hides it, and
 * CATCH_UP brings it back from its current gap. A hit or graze during RETREAT, or the player
 * entering OVER, starts CATCH_UP, which ends in FOLLOW or, if the player is dead or over, in the
 * referee's own OVER state. While following, it repeats the player's jumps and dodges after
 * DELAY_TIME.
 */
using System.Collections;

using UnityEngine;

using ZenvaVio;

public class Referee : GameCharacter {
	public enum Phase {
		NONE = -1,

		FOLLOW,
		CATCH_UP,
		RETREAT,

		MAX
	}

	#region Delegates
	private delegate void UpdateFunction(Vector3 _playerPosition);
	#endregion

	private const float			DELAY_TIME		= 0.02f;
	private const float			RETREAT_TIME	= 5.0f;
	private const float			PLAYER_DIFF_Z	= 3.0f;

	[SerializeField]
	private MeshRenderer		m_refereeMesh;
	[SerializeField]
	private MeshRenderer		m_redCard;

	[SerializeField]
	private float				m_followTime = 3;
	[SerializeField]
	private float				m_retreatTime = 3;
	[SerializeField]
	private float				m_catchUpTime = 1;
	[SerializeField]
	private float				m_retreatDistance = 6;

	// Variables for the FSM
	private Player				m_player;
	private Transform			m_playerTransform;
	private Timer				m_timer;
	private float				m_catchUpDistance;
	private bool				m_dodging;
	private int					m_dodgeDirection;

	private UpdateFunction		m_updateLogic;

	private Phase				m_phase = Phase.NONE;

	private Timer timer {
		get {
			// The Timer component is added on first access and reused afterwards.
			if (null == m_timer) {
				m_timer = gameObject.AddComponent<Timer>();
			}

			return m_timer;
		}
	}

	public Phase phase {
		get { return m_phase; }
		set {
			// Leaving RETREAT shows the mesh again, because UpdateRetreat hides it when the
			// retreat timer ends.
			switch (m_phase) {
			case Phase.RETREAT:
				{
					if (null != m_refereeMesh) {
						m_refereeMesh.enabled = true;
					}
				}
				break;
			}

			switch(value) {
			case Phase.FOLLOW:
				timer.CountDown(m_followTime);
				m_updateLogic = UpdateFollow;
				break;

			case Phase.CATCH_UP:
				if(null != m_player) {
					// The current z gap becomes the starting distance that UpdateCatchUp shrinks
					// to PLAYER_DIFF_Z.
					m_catchUpDistance = m_player.cachedTransform.position.z - cachedTransform.position.z;
				}
				timer.CountDown(m_catchUpTime);
				m_updateLogic = UpdateCatchUp;
				break;

			case Phase.RETREAT:
				timer.CountDown(m_retreatTime);
				m_updateLogic = UpdateRetreat;
				break;
			}

			m_phase = value;
		}
	}

	public Player player {
		get { return m_player;}
		set {
			// Callbacks on the previous player are removed before the new one is hooked, so only
			// one player drives this referee.
			if(null != m_player) {
				m_player.characterData.onStateChange -= OnPlayerStateChange;
				m_player.jumpCallback -= DoDelayedJump;
				m_player.dodgeCallback -= DoDelayedDodge;
			}

			m_player = value;

			if(null != m_player) {
				m_playerTransform = m_player.cachedTransform;

				Debug.Log(m_player.characterData);
				m_player.characterData.onStateChange += OnPlayerStateChange;
				m_player.jumpCallback += DoDelayedJump;
				m_player.dodgeCallback += DoDelayedDodge;
			}
		}
	}

	protected override void Awake() {
		base.Awake();

		// collisionResultCallback is static, so it is unsubscribed in OnDestroy; otherwise the
		// static event would keep calling this referee.
		Obstacle.collisionResultCallback += OnPlayerCollide;
	}

	private void OnDestroy() {
		Obstacle.collisionResultCallback -= OnPlayerCollide;
		player = null;
	}

	protected override void InitBehaviour() {
		base.InitBehaviour();

		m_behaviours[(int)CharacterData.State.OVER] = gameObject.GetComponent<RefereeGameOverBehaviour>();
	}

	public override void Reset(Vector3 _startPos) {
		base.Reset(_startPos);

		if(null != m_redCard) {
			m_redCard.enabled = false;
		}

		// Forward motion is taken out of the base logic because the phase functions set z directly
		// from the player's position.
		m_globalLogics -= MoveForward;

		phase = Phase.FOLLOW;
	}

	void OnPlayerStateChange(CharacterData.State _prev, CharacterData.State _next) {
		if(_next == CharacterData.State.OVER) {
			phase = Phase.CATCH_UP;
		}
	}

	#region Player Mirroring Ability
	public void DoDelayedDodge(int direction) {
		m_dodgeDirection = direction;
		StartCoroutine("PerformDelayedDodge");
	}

	IEnumerator PerformDelayedDodge() {
		// m_dodging stops UpdateFollow from starting another mirrored dodge during the delay.
		m_dodging = true;
		yield return new WaitForSeconds(DELAY_TIME);

		m_dodging = false;
		Dodge(m_dodgeDirection, gameData.strafeSpeed);
	}

	public void DoDelayedJump() {
		// A jump already in progress is not restarted.
		if(characterData.state != CharacterData.State.JUMP) {
			StartCoroutine("PerformDelayedJump");
		}
	}

	IEnumerator PerformDelayedJump() {
		yield return new WaitForSeconds(DELAY_TIME);

		Jump();
	}
	#endregion

	#region Update Functions
	protected override void Update() {
		base.Update();

		if(null == m_characterData || m_characterData.state == CharacterData.State.OVER) { return; }

		if(null != m_player && null != m_updateLogic) {
			m_updateLogic(m_playerTransform.position);
		}
	}

	protected void UpdateFollow(Vector3 _playerPos) {
		Vector3 pos = m_characterData.cachedTransform.position;
		pos.z = _playerPos.z - PLAYER_DIFF_Z;
		m_characterData.cachedTransform.position = pos;

		if(timer.counter == 0) {
			phase = Phase.RETREAT;
		}

		// While running, a lane mismatch that no dodge is already fixing triggers a dodge by the
		// difference of the player's and the referee's lane index values.
		if(characterData.state == CharacterData.State.RUN && m_player.lane != lane && !m_dodging) {
			DoDelayedDodge((int)m_player.lane - (int)lane);
		}
	}

	protected void UpdateRetreat(Vector3 _playerPos) {
		Vector3 pos = m_characterData.cachedTransform.position;
		// The gap grows from PLAYER_DIFF_Z to m_retreatDistance with timer progress: with the
		// defaults, halfway through it is 4.5 units behind.
		float curr = Mathf.Lerp(PLAYER_DIFF_Z, m_retreatDistance, timer.normalizedTime);
		pos.z = _playerPos.z - curr;

		m_characterData.cachedTransform.position = pos;

		if(timer.counter == 0) {
			if (null != m_refereeMesh) {
				m_refereeMesh.enabled = false;
			}
		}
	}

	protected void UpdateCatchUp(Vector3 _playerPos) {
		Vector3 pos = m_characterData.cachedTransform.position;
		// With a starting gap of 8, curr = 8 - 5t, which comes within 0.1 of 3 once t passes 0.98
		// and so ends the catch-up.
		float curr = Mathf.Lerp(m_catchUpDistance, PLAYER_DIFF_Z, timer.normalizedTime);
		pos.z = _playerPos.z - curr;

		m_characterData.cachedTransform.position = pos;

		if(Mathf.Abs(curr - PLAYER_DIFF_Z) < 0.1f) {
			timer.Stop();

			if(m_player.characterData.state == CharacterData.State.DEAD
				|| m_player.characterData.state == CharacterData.State.OVER) {
				m_characterData.state = CharacterData.State.OVER;
			}
			else {
				phase = Phase.FOLLOW;
			}
		}
	}
	#endregion

	protected void OnPlayerCollide(Obstacle.CollisionResult _result) {
		switch(_result) {
		case Obstacle.CollisionResult.GRAZE:
		case Obstacle.CollisionResult.PLAYER_HIT:
			// Collisions outside RETREAT are ignored; on a full hit the referee also moves
			// straight to the player's lane before catching up.
			if(phase == Phase.RETREAT) {
				if(_result == Obstacle.CollisionResult.PLAYER_HIT) {
					lane = m_player.lane;
				}

				phase = Phase.CATCH_UP;
			}

			break;

		}
	}
}
