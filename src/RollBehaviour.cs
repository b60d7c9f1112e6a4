using UnityEngine;

public class RollBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet[] m_rollAnimations = null;

	/// <summary>
	/// Playing animation set.
	/// </summary>
	private AnimationSet m_playingSet = null;

	/// <summary>
	/// Rollable character that roll this behaviour.
	/// </summary>
	private IRollable m_rollableCharacter = null;

	private IRollable rollableCharacter {
		get {
			if (null == m_rollableCharacter) {
				m_rollableCharacter = movableCharacter as IRollable;
			}
			return m_rollableCharacter;
		}
	}

	/// <summary>
	/// The sound fx.
	/// </summary>
	[SerializeField] protected string m_soundFx = string.Empty;

	/// <summary>
	/// -1 means not assigned; Awake overwrites it with the object's layer.
	/// </summary>
	private int m_defaultLayer = -1;	// -1 means not assigned.

	#region [-- Unity Events --]

	/*! 
 * Awake this instance.
 */
	protected override void Awake() {
		base.Awake();
		m_defaultLayer = gameObject.layer;
	}

	#endregion [-- Unity Events --]

	#region [-- Behaviours --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {
		// The roll layer is set at once, while isRolling is cleared so Update starts the animation
		// on the ground.
		gameObject.layer = Global.rollLayer;
		if (null != rollableCharacter) { 
			rollableCharacter.isRolling = false;
		}
	}

	/*! 
 * Raises the behaviour finish event.
 */
	public override void OnBehaviourFinish() {

		// The original layer is restored only if Awake captured it.
		if (0 <= m_defaultLayer) {
			gameObject.layer = m_defaultLayer;
		}

		if (null != rollableCharacter) { 
			rollableCharacter.isRolling = false;
		}
	}

	/*! 
 * Raises the in put event.
 */
	/// <returns><c>true</c>, if in put was handled, <c>false</c> otherwise.</returns>
	/// <param name="_input">_input.</param>
	public override bool HandleInput(InputHandler.InputDirection _input) {
		bool ret = false;

		if (InputHandler.InputDirection.UP == _input) {
			if (movableCharacter is IJumpable) {
				(movableCharacter as IJumpable).Jump();
			}
			// UP is handled even if the character cannot jump.
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Plaies the sound fx.
	/// </summary>
	protected void PlaySoundFx() {

		if (false == string.IsNullOrEmpty(m_soundFx) && null != SoundManager.instance) {
			SoundManager.instance.PlaySfx(m_soundFx);
		}
	}

	/*! 
 * Update this instance.
 */
	protected override void Update() {

		// Nothing happens in the air, so a roll entered mid-air by QuickLand waits until landing.
		if (false == movableCharacter.characterController.isGrounded) {
			return;
		}

		// A character that cannot roll disables this behaviour and falls back to running.
		if (null == rollableCharacter) {
			enabled = false;

			if (movableCharacter is IRunable) {
				(movableCharacter as IRunable).Run();
			}
			return;
		}

		if (false == rollableCharacter.isRolling) {
			// Start rolling

			m_playingSet = m_rollAnimations.GetRandomItem();
			m_animationManager.Play(m_playingSet);
			rollableCharacter.isRolling = true;

			PlaySoundFx();
		}
		else if (m_animationManager.isFinishPlaying) {

			if (movableCharacter is IRunable) {
				(movableCharacter as IRunable).Run();
			}
		}
		else if (false == m_animationManager.IsPlaying(m_playingSet)) {
			if (m_animationManager.playingAnim.GetFrame() > m_playingSet.crossFadeFrame) {
				gameObject.layer = m_defaultLayer;
			}
		}

		// The base update runs last, after a roll has been started or finished.
		base.Update();
	}
	#endregion [-- Behaviours --]
}
