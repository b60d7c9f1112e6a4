using UnityEngine;

/// <summary>
/// Leads character fly by rocket.
/// </summary>
public class RocketBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet m_rocketingAnimation = null;

	/// <summary>
	/// Whether it is ascending to magnet height.
	/// </summary>
	protected bool m_ascending = false;

	/// <summary>
	/// Magnet height.
	/// </summary>
	protected float m_targetHeight = 0.0f;

	/// <summary>
    /// The default iteration.
	/// </summary>
    protected int m_defaultIteration = 0;

	/// <summary>
	/// Game play data.
	/// </summary>
	protected GamePlayAttribute m_gameData = null;

	#region [-- Behaviours --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {

		m_ascending = true;
		m_gameData = GamePlayAttribute.instance;

		// Reset animation, and play the first set.
		m_animationManager.Play(m_rocketingAnimation);

		if (null != m_gameData) {
			m_targetHeight = m_gameData.ascendHeight;
		}

		// Disables itself without game data or a character, but the solver count below is still
		// changed.
		if (null == m_gameData || null == movableCharacter) {
			enabled = false;
		}

        // The global solver iteration count is saved before it is raised to 10, and restored when
        // the rocket finishes.
        m_defaultIteration = Physics.solverIterationCount;
        Physics.solverIterationCount = 10;
	}

	/*! 
 * Raises the behaviour finish event.
 */
	public override void OnBehaviourFinish() {
		m_ascending = false;

		if (movableCharacter is IFlyable) {
			(movableCharacter as IFlyable).isFlying = false;
		}

		// Restores the saved value; this relies on OnBehaviourStart having run first.
		Physics.solverIterationCount = m_defaultIteration;
	}

	/*! 
 * Update this instance.
 */
	protected override void Update() {
		base.Update();

		if (m_ascending) {
			UpdateAscend();
		}

		// Choose dodge animation.
		if (characterData.moveVec.x < 0.0f) {

			if (false == m_animationManager.IsPlaying(m_rocketingAnimation)) {
				m_animationManager.Play(m_rocketingAnimation);
			}
		}
		else if (0.0f < characterData.moveVec.x) {

			if (false == m_animationManager.IsPlaying(m_rocketingAnimation)) {
				m_animationManager.Play(m_rocketingAnimation);
			}
		}
		else if (false == m_animationManager.IsPlaying(m_rocketingAnimation)) {
			m_animationManager.Play(m_rocketingAnimation);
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

		// Clamps at ascendHeight and stops climbing, the same as the gliding ascent.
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
