/*
 * Runs the ground state. On start it plays the running animation. UP asks the character to jump
 * and DOWN asks it to roll. Both inputs count as handled even when the character lacks that
 * interface. Leaving the ground switches the state to JUMP.
 */
using UnityEngine;

public class RunningBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet m_runningAnimation = null;

	/// <summary>
	/// A new clip is used from the next OnBehaviourStart; the animation already playing is
	/// unchanged.
	/// </summary>
	public AnimationSet runningAnimation {
		get {
			return m_runningAnimation;
		}
		set {
			m_runningAnimation = value;
		}
	}

	#region [-- Behaviours --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {

		if (null != m_animationManager) {
			m_animationManager.Play(m_runningAnimation);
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
			ret = true;
		}
		else if (InputHandler.InputDirection.DOWN == _input) {

			if (movableCharacter is IRollable) {
				(movableCharacter as IRollable).Roll();
			}
			ret = true;
		}
		return ret;
	}

	/*! 
 * Update this instance.
 */
	protected override void Update() {

		if (false == movableCharacter.characterController.isGrounded) {
			// Setting the state fires OnStateChange, which finishes and disables this behaviour
			// before the jump behaviour starts.
			characterData.state = CharacterData.State.JUMP;
			return;
		}
	}
	#endregion [-- Behaviours --]
}
