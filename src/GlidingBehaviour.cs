using UnityEngine;

public class GlidingBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet m_glidingAnimation = null;
	[SerializeField] protected AnimationSet m_dodgeLeftAnimation = null;
	[SerializeField] protected AnimationSet m_dodgeRightAnimation = null;

	/// <summary>
	/// Whether it is ascending to magnet height.
	/// </summary>
	protected bool m_ascending = false;

	/// <summary>
	/// Magnet height.
	/// </summary>
	protected float m_targetHeight = 0.0f;

	/// <summary>
	/// Game play data.
	/// </summary>
	protected GamePlayAttribute m_gameData = null;

	#region [-- Behaviours --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {

		// Ascending starts on every entry, so re-entering gliding climbs again to ascendHeight.
		m_ascending = true;
		m_gameData = GamePlayAttribute.instance;

		// Reset animation, and play the first set.
		m_animationManager.Play(m_glidingAnimation);

		if (null != m_gameData) {
			m_targetHeight = m_gameData.ascendHeight;
		}

		// Without game data or a character there is nothing to ascend or move, so the behaviour
		// disables itself after playing the first animation.
		if (null == m_gameData || null == movableCharacter) {
			enabled = false;
		}
	}

	/*! 
 * Raises the behaviour finish event.
 */
	public override void OnBehaviourFinish() {
		// Leaving gliding always clears flying on a flyable character.
		m_ascending = false;

		if (movableCharacter is IFlyable) {
			(movableCharacter as IFlyable).isFlying = false;
		}
	}

	/*! 
 * Update this instance.
 */
	protected override void Update() {
		// Runs the base update before the ascend step, so this step's vertical speed is the one
		// left for the frame.
		base.Update();

		if (m_ascending) {
			UpdateAscend();
		}

		// Choose dodge animation.
		if (characterData.moveVec.x < 0.0f) {

			if (false == m_animationManager.IsPlaying(m_dodgeLeftAnimation)) {
				m_animationManager.Play(m_dodgeLeftAnimation);
			}
		}
		else if (0.0f < characterData.moveVec.x) {

			if (false == m_animationManager.IsPlaying(m_dodgeRightAnimation)) {
				m_animationManager.Play(m_dodgeRightAnimation);
			}
		}
		else if (false == m_animationManager.IsPlaying(m_glidingAnimation)) {
			m_animationManager.Play(m_glidingAnimation);
		}
	}
	#endregion

	/// <summary>
	/// Updates the ascend height.
	/// </summary>
	protected void UpdateAscend() {

		if (null == m_gameData) {
			return;
		}

		// Once at or above ascendHeight the height is clamped to it and vertical speed zeroed;
		// until then the climb runs at ascendingSpeed each frame.
		if (m_gameData.ascendHeight <= cachedTransform.position.y) {
			cachedTransform.SetLocalY(m_gameData.ascendHeight);

			// Stop moving vertically
			characterData.moveVec.y = 0;

			// Stop ascending.
			m_ascending = false;
		}
		else {
			characterData.moveVec.y = m_gameData.ascendingSpeed;
		}
	}
}
