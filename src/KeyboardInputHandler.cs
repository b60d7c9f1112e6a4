/*
 * Turns a fresh key press into one direction; because held keys are read, the first mapped key
 * held wins, in the order left, right, up, down.
 */
using UnityEngine;

public class KeyboardInputHandler : InputHandler {
	[SerializeField]
	private KeyCode m_dodgeLeftKey = KeyCode.A;
	[SerializeField]
	private KeyCode m_dodgeRightKey = KeyCode.D;
	[SerializeField]
	private KeyCode m_jumpKey = KeyCode.W;
	[SerializeField]
	private KeyCode m_slidingKey = KeyCode.S;

	protected override InputDirection InterpretInput() {
		// Frames without a newly pressed key produce nothing, so holding a key yields only one
		// input.
		if (Input.anyKeyDown) {
			InputDirection retVal = InputDirection.NONE;

			if(Input.GetKey(m_dodgeLeftKey)) {
				retVal = InputDirection.LEFT;
			}
			else if(Input.GetKey(m_dodgeRightKey)) {
				retVal = InputDirection.RIGHT;
			}
			else if(Input.GetKey(m_jumpKey)) {
				retVal = InputDirection.UP;
			}
			else if(Input.GetKey(m_slidingKey)) {
				retVal = InputDirection.DOWN;
			}

			return retVal;
		}

		return InputDirection.NONE;
	}
}
