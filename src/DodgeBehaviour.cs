using UnityEngine;

public class DodgeBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet m_dodgeLeftAnimation = null;
	[SerializeField] protected AnimationSet m_dodgeRightAnimation = null;

	/// <summary>
	/// Dodgable character that dodges this behaviour.
	/// </summary>
	protected IDodgable m_dodgableCharacter = null;

	/// <summary>
	/// The sound fx.
	/// </summary>
	[SerializeField] protected string m_soundFx = string.Empty;

	#region [-- Unity Events --]

	/*! 
 * Awake this instance.
 */
	protected override void Awake() {
		base.Awake();

		if (movableCharacter is IDodgable) {
			m_dodgableCharacter = movableCharacter as IDodgable;
		}
	}

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {

        // With no animation assigned for the direction, the current animation keeps playing.
        if (characterData.moveVec.x > 0.0f && m_dodgeRightAnimation != null) {
            m_animationManager.Play(m_dodgeRightAnimation);
        }
        else if (characterData.moveVec.x < 0 && m_dodgeLeftAnimation != null) {
            m_animationManager.Play(m_dodgeLeftAnimation);
        }

		PlaySoundFx();
	}

	/*! 
 * Raises the behaviour finish event.
 */
	public override void OnBehaviourFinish() {

		// Clears the flag set by Bounce, so a bounce lasts only until this dodge state is left.
		if (m_dodgableCharacter != null) {
			m_dodgableCharacter.isBouncing = false;
		}
	}

	/// <summary>
	/// Plaies the sound fx.
	/// </summary>
	protected void PlaySoundFx() {

		// An empty name or a missing SoundManager silently skips the effect.
		if (false == string.IsNullOrEmpty(m_soundFx) && null != SoundManager.instance) {
			SoundManager.instance.PlaySfx(m_soundFx);
		}
	}

	/*! 
 * Update this instance.
 */
	protected override void Update() {

		// A zero horizontal speed means the dodge has reached its lane, since UpdateDodge zeroes
		// it on arrival; the character then runs if grounded, otherwise it falls into the jump
		// state.
		if (0 == characterData.moveVec.x) {

			if (movableCharacter.characterController.isGrounded) {

				if (movableCharacter is IRunable) {
					(movableCharacter as IRunable).Run();
				}
			}
			else {
				characterData.state = CharacterData.State.JUMP;
			}
		}
	}
	#endregion [-- Unity Events --]
}
