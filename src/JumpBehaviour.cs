/*
 * Runs the airborne state. On start it plays a random jump animation, clears the double-jump flag
 * and plays the sound only when moving upward. While in the air, UP gives at most one double jump
 * per jump when the game allows it, and DOWN asks the character to quick-land. Each frame it
 * returns to running once grounded and not rising; otherwise it loops the jump animation after the
 * current one ends.
 */
using UnityEngine;

public class JumpBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet[] m_jumpAnimations = null;
	[SerializeField] protected AnimationSet[] m_doubleJumpAnimations = null;
	[SerializeField] protected AnimationSet m_jumpLoopAnimation = null;

	/// <summary>
	/// Jumpable character that jumps this behaviour.
	/// </summary>
	protected IJumpable m_jumpableCharacter = null;
	/// <summary>
	/// Cached lazily. It stays null when the character is not IJumpable, which blocks double jumps.
	/// </summary>
	protected IJumpable jumpableCharacter {
		get {
			if (null == m_jumpableCharacter && movableCharacter is IJumpable) {
				m_jumpableCharacter = movableCharacter as IJumpable;
			}
			return m_jumpableCharacter;
		}
	}
	/// <summary>
	/// Is double jumping.
	/// </summary>
	protected bool m_doubleJump = false;

	/// <summary>
	/// The sound fx.
	/// </summary>
	[SerializeField] protected string m_soundFx = string.Empty;

	#region [-- Behaviours --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {

		if (0 < m_jumpAnimations.Length) {

			AnimationSet animationSet = m_jumpAnimations.GetRandomItem();
			m_animationManager.Play(animationSet);
		}

		m_doubleJump = false;

		// Entering JUMP by leaving the ground without upward speed (moveVec.y not positive) stays
		// silent.
		if (0.0f < characterData.moveVec.y) {
			PlaySoundFx();			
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

			if (false == m_doubleJump && GamePlayAttribute.instance.canDoubleJump && null != jumpableCharacter) {
				AnimationSet animationSet = m_doubleJumpAnimations.GetRandomItem();
				m_animationManager.Play(animationSet);
				m_doubleJump = true;
				jumpableCharacter.DoubleJump();
				PlaySoundFx();
				ret = true;
			}
		}
		else if (InputHandler.InputDirection.DOWN == _input) {

			if (movableCharacter is IRollable) {
				(movableCharacter as IRollable).QuickLand();
			}
			// DOWN counts as handled even when the character is not IRollable.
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

		// Requiring moveVec.y <= 0 keeps a grounded check from ending the jump while upward speed
		// is still positive.
		if (movableCharacter.characterController.isGrounded && characterData.moveVec.y <= 0.0f) {

			if (movableCharacter is IRunable) {
				(movableCharacter as IRunable).Run();
			}
		}
		else if (m_animationManager.isFinishPlaying) {
			m_animationManager.Play(m_jumpLoopAnimation);
		}
	}
	#endregion [-- Behaviours --]
}
