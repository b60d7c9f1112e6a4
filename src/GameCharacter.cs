using UnityEngine;
using ZenvaVio;

/// <summary>
/// Game player.
/// </summary>
[RequireComponent(typeof(CharacterData))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AnimationManager))]
public class GameCharacter : CustomBehaviour, IDodgable, IJumpable, IMovable, IRollable, IRunable {

	#region [-- Fields --]

	/// <summary>
	/// The character controller.
	/// </summary>
	protected CharacterController m_controller = null;
	/// <summary>
	/// Character controller component.
	/// </summary>
	public CharacterController characterController {
		get {
			if (null == m_controller) {
				m_controller = gameObject.GetComponent<CharacterController>();
			}
			return m_controller;
		}
	}
	public bool ignoreGravity { get; set; }

	/// <summary>
	/// Character data component.
	/// </summary>
	public CharacterData characterData {
		get {
			if (null == m_characterData) {
				m_characterData = gameObject.GetComponent<CharacterData>();
			}
			return m_characterData;
		}
	}
	protected CharacterData m_characterData = null;

	public bool isRolling { get; set; }
	/// <summary>
	/// Whether the character can dodge or not.
	/// </summary>
	/// <value><c>true</c> if can dodge; otherwise, <c>false</c>.</value>
	public virtual bool canDodge {
		get {
			// cannot dodge to left or right more(horzontally out of the screen)
			return lane.CompareTo(Lane.Index.LEFT) >= 0 && lane.CompareTo(Lane.Index.RIGHT) <= 0 && animationManager.canFadeOut;
		}
	}

	/// <summary>
	/// Horizontal position.
	/// </summary>
	private Lane.Index	m_lane = Lane.Index.CENTER;
	public Lane.Index lane {
		set {

			// NONE only records that a move is in progress; the position stays where it is.
			if (Lane.Index.NONE != value) {
				Vector3 pos = cachedTransform.position;
				pos.x = Lane.POSITIONS[(int)value];
				cachedTransform.position = pos;
			}
			m_lane = value;
		}
		get {
			return m_lane;
		}
	}

	/// <summary>
	/// The target lane.
	/// </summary>
	protected Lane.Index m_targetLane = Lane.Index.NONE;

	/// <summary>
	/// Whether it is bounced by obstacles.
	/// </summary>
	/// <value><c>true</c> if is bouncing; otherwise, <c>false</c>.</value>
	public bool isBouncing { get; set; }

	/// <summary>
	/// Whether the creature is falling down.
	/// </summary>
	/// <value><c>true</c> if is falling down; otherwise, <c>false</c>.</value>
	public bool isFallingDown {
		get {
			// Falling means in the air with downward speed; a rising jump does not count.
			return false == characterController.isGrounded && characterData.moveVec.y < 0.0f;
		}
	}

	/// <summary>
	/// The animation manager.
	/// </summary>
	protected AnimationManager m_animationManager = null;
	/// <summary>
	/// Animation manager component.
	/// </summary>
	public AnimationManager animationManager {
		get {
			if (null == m_animationManager) {
				m_animationManager = gameObject.GetComponent<AnimationManager>();
			}
			return m_animationManager;
		}
	}

	/// <summary>
	/// The game data.
	/// </summary>
	private GamePlayAttribute m_gameData = null;
	/// <summary>
	/// Shortut to game data
	/// </summary>
	protected GamePlayAttribute gameData {
		get {

			// Cached after the first time the singleton exists; stays null until then.
			if (null == m_gameData && null != GamePlayAttribute.instance) {
				m_gameData = GamePlayAttribute.instance;
			}
			return m_gameData;
		}
	}

	/// <summary>
	/// The custom logics that updates velocity for a single character. 
	/// </summary>
	protected System.Action m_globalLogics = null;

	/// <summary>
	/// Dodge target.
	/// </summary>
	protected float m_dodgeTarget = 0.0f;

	/// <summary>
	/// The current behaviour.
	/// </summary>
	protected CharacterBehaviour m_currentBehaviour = null;

	/// <summary>
	/// Character behaviours.
	/// array index is Behaviour Index.
	/// </summary>
	protected CharacterBehaviour[] m_behaviours = new CharacterBehaviour[(int)CharacterData.State.MAX];
	#endregion [-- Fields --]

	public static bool pause = false;

	#region [-- Unity Events --]

	/*! 
 * Awake this instance.
 */
	protected virtual void Awake() {

		// Register custom event
		characterData.onStateChange += OnStateChange;

		// Events are broadcasted after initial booting.
		InitBehaviour();

		// Links every found behaviour to this character before Reset runs, since Reset's Run
		// starts one.
		for (int i = 0; i < m_behaviours.Length; ++i) {

			if (null != m_behaviours[i]) {
				m_behaviours[i].movableCharacter = this;
			}
		}

		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			renderer.receiveShadows = false;
			renderer.castShadows = false;
		}
		
		// Reset sets state to RUN, so the state change event must already be registered.
		Reset(Vector3.zero);
	}

	/*! 
 * Raises the enable event.
 */
	protected virtual void OnEnable() {

		if (null != m_currentBehaviour) {
			m_currentBehaviour.enabled = true;
		}
    }

	/*! 
 * Raises the disable event.
 */
	protected virtual void OnDisable() {

		if (null != m_currentBehaviour) {
			m_currentBehaviour.enabled = false;
		}
	}

	/*! 
 * Start this instance.
 */
	protected virtual void Start() {
	}
	#endregion [-- Unity Events --]

	/// <summary>
	/// Reset character.
	/// </summary>
	/// <param name="_startPos">_start position.</param>
	public virtual void Reset(Vector3 _startPos) {
		cachedTransform.position = _startPos;
		isRolling = false;
		ignoreGravity = false;
		lane = Lane.GetLane(_startPos.x);

		characterData.Reset();
		animationManager.Stop();

		// Clears the logic list first, so each Reset installs the three logics once; order
		// matters: forward, then gravity, then dodge arrival.
		m_globalLogics = null;
		m_globalLogics += MoveForward;
		m_globalLogics += ApplyGravity;
		m_globalLogics += UpdateDodge;

		Run();
	}

	/// <summary>
	/// Init all behaviours.
	/// </summary>
	protected virtual void InitBehaviour() {

		// Indexed by state; states with no behaviour here stay null and no behaviour runs in them.
		m_behaviours[(int)CharacterData.State.DODGE] = gameObject.GetComponent<DodgeBehaviour>();
		m_behaviours[(int)CharacterData.State.JUMP] = gameObject.GetComponent<JumpBehaviour>();
		m_behaviours[(int)CharacterData.State.RUN] = gameObject.GetComponent<RunningBehaviour>();
		m_behaviours[(int)CharacterData.State.ROLL] = gameObject.GetComponent<RollBehaviour>();
	}

	#region [-- Move logics --]

	/// <summary>
	/// Moves forward.
	/// </summary>
	protected void MoveForward() {
		if (null != characterData && null != gameData) {
			// Update zeroes z first, so this sets the forward speed each frame instead of adding
			// to it.
			characterData.moveVec.z += gameData.speed;
		}
	}

	/// <summary>
	/// Applies gravity to each character object.
	/// gravity logic is applied after forward movement.
	/// </summary>
	protected void ApplyGravity() {

		if (false == ignoreGravity && null != characterData && null != gameData) {
			// Scaled by time and timeScale, so downward speed builds over the frames in the air.
			characterData.moveVec.y -= gameData.gravity * Time.deltaTime * gameData.timeScale;
		}
	}

	/// <summary>
	/// Updates the dodge.
	/// </summary>
	public virtual void UpdateDodge() {

		if (0.0f == characterData.moveVec.x) {
			return;
		}

		// Dodge work.
		Vector3 position = cachedTransform.position;
		// Arrival is reached when this frame's step would cover the gap; for example a speed of 10
		// at 0.02 s moves 0.2, so a gap of 0.15 lands in the lane.
		float distanceToDodgeTarget = Mathf.Abs(m_dodgeTarget - position.x);
		float dodgeMove = characterData.moveVec.x * Time.deltaTime;

		// if distance to target, to be covered by this frame.
		if (distanceToDodgeTarget < Mathf.Abs(dodgeMove)) {
			// reset horizontal vector to 0.
			lane = m_targetLane;
			characterData.moveVec.x = 0f;
		}
	}
	#endregion [-- Move logics --]

	#region [-- IRunable --]
	/// <summary>
	/// Run.
	/// </summary>
	public virtual void Run() {
		if (null != characterData) {
			characterData.state = CharacterData.State.RUN;
		}
	}
	#endregion [-- IRunable --]

	#region [-- IRollable --]

	/// <summary>
	/// Roll.
	/// </summary>
	public void Roll() {
		if (null != characterData) {
			characterData.state = CharacterData.State.ROLL;
		}
	}

	/// <summary>
	/// Quicks the land.
	/// </summary>
	public void QuickLand() {

		if (null != characterData && null != gameData) {
			characterData.moveVec.y -= gameData.quickLandingSpeed;
		}
		Roll();
	}
	#endregion [-- IRollable --]

	#region [-- IJumpable --]
	/// <summary>
	/// Jump.
	/// </summary>
	public virtual void Jump() {
		// Adds to the current vertical speed instead of setting it.
		characterData.moveVec.y += gameData.jumpSpeed;
		characterData.state = CharacterData.State.JUMP;
	}

	/// <summary>
	/// Double jump.
	/// </summary>
	public void DoubleJump() {
		characterData.moveVec.y += gameData.jumpSpeed;
	}
	#endregion [-- IJumpable --]

	#region [-- IDodgable --]

	/// <summary>
	/// Dodge horizontally.
	/// </summary>
	/// <param name="_direction">Direction. (left = -1, right = 1)</param>
	/// <param name="_speed">Dodge Speed.</param>
	public virtual bool Dodge(int _direction, float _speed) {
		// bool to check whether the player is dodging or not.

		// if left is present lane, and trying to move further left, return.
		if ((lane == Lane.Index.LEFT && _direction == -1) 
			|| (lane == Lane.Index.RIGHT && _direction == 1)) {
			// Already at the edge lane, so nothing changes and the caller is told the dodge
			// failed.
			return false;
		}
		m_dodgeTarget = Lane.GetClosestLane(cachedTransform.position.x, _direction);
		m_targetLane = Lane.GetLane(m_dodgeTarget);
		// The lane becomes NONE until UpdateDodge arrives and sets m_targetLane.
		lane = Lane.Index.NONE;		// Set temporary lane to NONE while dodging

		characterData.moveVec.x = _direction * _speed;

		// Flying and rocketing keep their state, so the dodge only moves them sideways.
		if (characterData.state != CharacterData.State.FLY && characterData.state != CharacterData.State.ROCKET) {
			characterData.state = CharacterData.State.DODGE;
		}
		return true;
	}

	/// <summary>
	/// Bounce character horizontally
	/// </summary>
	/// <param name="_direction">Bounce direction. (left = -1, right = 1)</param>
	public void Bounce(int _direction) {
		// Keeps the lane and target of any dodge in progress, so arrival goes to that target.
		characterData.moveVec.x = _direction * gameData.bounceSpeed;
		isBouncing = true;
		characterData.state = CharacterData.State.DODGE;
	}
	#endregion

	#region [-- State machine --]

	/*! 
 * Raises the state change event.
 */
	/// <param name="_prev">_prev.</param>
	/// <param name="_next">_next.</param>
	protected virtual void OnStateChange(CharacterData.State _prev, CharacterData.State _next) {

		// The old behaviour always finishes before the new one starts, so flags and layers are
		// reset first.
		if (null != m_currentBehaviour) {
			m_currentBehaviour.OnBehaviourFinish();
			m_currentBehaviour.enabled = false;
		}

		// NONE leaves the previous behaviour in place and starts it again.
		if (CharacterData.State.NONE != _next) {
			m_currentBehaviour = m_behaviours[(int)_next];
		}

		if (null != m_currentBehaviour) {
			m_currentBehaviour.OnBehaviourStart();
			m_currentBehaviour.enabled = true;
		}
	}
	#endregion [-- State machine --]

	#region [-- Update Event --]

	/*! 
 * Update this instance.
 */
	protected virtual void Update() {
		// Update logics.
		// moving forward should remain constant speed.
		characterData.moveVec.z = 0;
		if (null != m_globalLogics) {
			m_globalLogics();
		}
	}

	/*! 
 * Raises the late update event.
 */
	private void LateUpdate() {

		// A static flag, so pausing stops the move of every character.
		if( GameCharacter.pause )
		{
			Debug.Log("[GameCharacter] Update after paused.");
			return;
		}

		// With no game data the time scale defaults to 1.
		float timeScale = (null != gameData) ? gameData.timeScale: 1.0f;


		// moving forward should remain constant speed.
		characterController.Move(characterData.moveVec * Time.deltaTime * timeScale);
		// Grounding zeroes vertical speed so gravity does not build up while running.
		if (characterController.isGrounded) {
			characterData.moveVec.y = 0;
		}
	}
	#endregion [-- Update event --]
}
