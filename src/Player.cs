/*
 * Routes directional input from every InputHandler on the object into dodges or the current
 * behaviour, and tracks death, flying and transport visuals. It announces jumps and successful
 * dodges through callbacks. Reset re-adds the per-frame ErrorCheck to m_globalLogics, while
 * TakeHit and Stop remove forward movement, the dodge update and the error check from it. TakeOff
 * and Landing switch flying on and off and broadcast the change through Messenger.
 */
using System;

using UnityEngine;

using ZenvaVio;

[RequireComponent(typeof(InputHandler))]
public class Player : GameCharacter, IDamagable, IFlyable, IKickable {
	public enum TransportType {
		Glider,
		Rocket
	}

	public Renderer glider;
	public Renderer magnet;
	public Renderer socks;
	public Renderer shoes;
	public Renderer rocket;

	public Collider magnetCollision;
	public Collider shoeMagnetCollision;

	#region Callbacks
	public Action<int>	dodgeCallback;
	public Action		jumpCallback;
	#endregion

	private TransportType	m_transportType;
	private Renderer		m_transportRenderer;

	#region Skin Settings
	[SerializeField]
	private Renderer	m_body;
	[SerializeField]
	private Renderer	m_ball;

	private Texture		m_defaultTexture;
	#endregion

	private bool			m_flying;
	[SerializeField]
	private Transform		m_cameraRoot;

	private InputHandler[]	m_inputHandlers;
	private bool			m_inputEnable = true;

	public TransportType transportType {
		get { return m_transportType; }
		set {
			m_transportType = value;

			if(null != m_transportRenderer) {
				m_transportRenderer.enabled = false;
			}

			switch(m_transportType) {
			case TransportType.Glider:
				m_transportRenderer = glider;
				break;
			case TransportType.Rocket:
				m_transportRenderer = rocket;
				break;
			default:
				break;
			}
		}
	}

	public Texture defaultTexture { get { return m_defaultTexture; } }

	public Transform cameraRoot { get { return m_cameraRoot; } }
	public override bool canDodge { get { return base.canDodge && !isDead; } }

	public bool isDead { get; private set; }
	public bool isInvincible { get; set; }
	public bool isFlying {
		get { return m_flying; }
		set {
			ignoreGravity = m_flying = value;

			if(null != m_transportRenderer) {
				m_transportRenderer.enabled = value;
			}

			m_ball.gameObject.SetActive(!value);
		}
	}
	public bool inputEnable {
		get { return m_inputEnable; }
		set {
			m_inputEnable = value;

			if(null != m_inputHandlers) {
				foreach(InputHandler handler in m_inputHandlers) {
					// Disabling a handler also clears its queued inputs through its OnDisable.
					handler.enabled = value;
				}
			}
		}
	}

	protected override void Awake() {
		base.Awake();

		// RequireComponent guarantees at least one handler, and each handler delivers its inputs
		// to OnReceiveInput.
		m_inputHandlers = gameObject.GetComponents<InputHandler>();

		foreach(InputHandler handler in m_inputHandlers) {
			handler.inputReceiverCallback += OnReceiveInput;
		}

		// The body's starting texture is exposed through defaultTexture, so callers have a texture
		// to restore with ChangeTexture.
		if(null != m_body) { m_defaultTexture = m_body.material.mainTexture; }
	}

	protected override void OnEnable() {
		base.OnEnable();

		inputEnable = true;
	}

	protected override void OnDisable() {
		base.OnDisable();

		inputEnable = false;
	}

	public override void Reset (Vector3 _startPos) {
		base.Reset(_startPos);

		isDead = false;
		isFlying = false;
		inputEnable = true;

		glider.enabled = false;
		magnet.enabled = false;
		shoes.enabled = false;
		socks.enabled = false;
		rocket.enabled = false;

		magnetCollision.enabled = false;
		shoeMagnetCollision.enabled = false;

		m_globalLogics += ErrorCheck;
	}

	protected override void InitBehaviour() {
		base.InitBehaviour();

		// Player-only behaviours are stored at the index of their State value, for example DEAD in
		// slot 5 and ROCKET in slot 9.
		m_behaviours[(int)CharacterData.State.DEAD] = gameObject.GetComponent<DeadBehaviour>();
		m_behaviours[(int)CharacterData.State.OVER] = gameObject.GetComponent<PlayerGameOverBehaviour>();
		m_behaviours[(int)CharacterData.State.FLY] = gameObject.GetComponent<GlidingBehaviour>();
		m_behaviours[(int)CharacterData.State.KICK] = gameObject.GetComponent<KickBehaviour>();
		m_behaviours[(int)CharacterData.State.ROCKET] = gameObject.GetComponent<RocketBehaviour>();
	}

	protected void ErrorCheck() {
		Vector3 pos = cachedTransform.position;

		// Snaps the lane back to an outer lane when the body has passed it while still moving
		// outward; when it is not moving sideways and sits between lanes, it picks the closest
		// lane.
		if(characterData.moveVec.x < 0 && pos.x < Lane.LEFT_MOST) {
			lane = Lane.Index.LEFT;
		}
		else if(characterData.moveVec.x > 0 && pos.x > Lane.RIGHT_MOST) {
			lane = Lane.Index.RIGHT;
		}
		else if(characterData.moveVec.x == 0 && Lane.GetLane(pos.x) == Lane.Index.NONE) {
			lane = Lane.GetLane(Lane.GetClosestLane(pos.x, 0));
		}
	}

	#region State Control
	public override void Run() {
		base.Run();
	}

	public override void Jump() {
		base.Jump();

		if(null != jumpCallback) {
			jumpCallback();
		}
	}

	public override bool Dodge(int _direction, float _speed) {
		if(isDead) { return false; }

		// dodgeCallback fires only when the base dodge succeeds, so listeners mirror only real
		// dodges.
		if(base.Dodge(_direction, _speed)) {
			if(null != dodgeCallback) {
				dodgeCallback(_direction);
			}

			return true;
		}

		return false;
	}
	#endregion

	#region Interactions
	public void TakeHit(Vector3 _point) {
		if(isDead) { return; }
		// The isDead check above stops later hits from lowering life after death: life 2 to 1
		// gives HIT, and 1 to 0 gives DEAD.
		gameData.life -= 1;

		// Removing a delegate that is not in the chain leaves the chain unchanged, so a second hit
		// removes nothing further.
		m_globalLogics -= MoveForward;
		m_globalLogics -= UpdateDodge;
		m_globalLogics -= ErrorCheck;

		if(gameData.life > 0) {
			m_characterData.state = CharacterData.State.HIT;
		}
		else {
			isDead = true;
			m_characterData.state = CharacterData.State.DEAD;
		}
	}

	public void Stop() {
		m_characterData.state = CharacterData.State.OVER;

		m_globalLogics -= MoveForward;
		m_globalLogics -= UpdateDodge;
		m_globalLogics -= ErrorCheck;

		inputEnable = false;
		characterData.moveVec.x = 0;
	}

	public void TakeOff() {
		if (isDead) { return; }

		isFlying = true;
		switch (m_transportType) {
		case TransportType.Rocket:
			m_characterData.state = CharacterData.State.ROCKET;
			break;

		// Any type other than Rocket falls back to the glider's FLY state.
		case TransportType.Glider:
		default:
			m_characterData.state = CharacterData.State.FLY;
			break;
		}
		Messenger.Invoke(GamePlayMessage.PLAYER_FLYING);
	}

	public void Landing() {
		// Clearing isFlying restores gravity and the ball before the state moves to JUMP.
		isFlying = false;
		m_characterData.state = CharacterData.State.JUMP;
		Messenger.Invoke(GamePlayMessage.PLAYER_LANDING);
	}

	public void Kick() {
		if (!isFlying && !isRolling) {
			m_characterData.state = CharacterData.State.KICK;
		}
	}
	#endregion

	#region Texture Swapping
	public void ChangeTexture(Texture _target) {
		if(null != m_body) {
			m_body.material.mainTexture = _target;
		}
	}
	#endregion

	#region Input Processing
	/// <summary>
	/// Left and right become a dodge of -1 or +1 at strafeSpeed unless the player is already in
	/// that outer lane; any other direction, or a blocked dodge, returns false so the input can
	/// reach the behaviour.
	/// </summary>
	protected bool TryDodge(InputHandler.InputDirection _input) {
		if(!canDodge) { return false; }
		if(_input != InputHandler.InputDirection.LEFT
			&& _input != InputHandler.InputDirection.RIGHT) { return false; }

		bool		isSuccess		= false;

		if(_input == InputHandler.InputDirection.LEFT) {
			if(lane != Lane.Index.LEFT) {
				isSuccess = Dodge(-1, gameData.strafeSpeed);
			}
		}
		else if(_input == InputHandler.InputDirection.RIGHT && lane != Lane.Index.RIGHT) {
			isSuccess = Dodge(1, gameData.strafeSpeed);
		}

		return isSuccess;
	}

	public bool OnReceiveInput(InputHandler.InputDirection _input) {
		if(!inputEnable) { return false; }
		if(_input == InputHandler.InputDirection.NONE) { return false; }
		// Dodging comes before the current behaviour; returning true makes the handler drop the
		// input from its queue, while false keeps it for retries until it expires.
		if(TryDodge(_input)) { return true; }

		if(null != m_currentBehaviour && m_currentBehaviour.HandleInput(_input)) {
			return true;
		}

		return false;
	}
	#endregion
}
