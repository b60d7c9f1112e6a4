using UnityEngine;

public class PlayerGameOverBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet[] m_deadAnimations = null;
	[SerializeField] protected AnimationSet[] m_endingAnimations = null;
	/// <summary>
	/// The idle animations that are played when finally losed the game.
	/// </summary>
	[SerializeField] protected AnimationSet[] m_idleAnimations = null;

	#region [-- Behaviour --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {

		if (null == m_animationManager) {
			return;
		}

		bool useIdleAnimation = true;

		if (null != GamePlayAttribute.instance) {
			// Idle is played only while lives remain; with no game data it is always played.
			useIdleAnimation = (GamePlayAttribute.instance.life > 0);
		}

		if (useIdleAnimation) {
			// The dead and ending arrays are not played here.
			m_animationManager.Play(m_idleAnimations.GetRandomItem());
		}
	}
	#endregion [-- Behaviour --]
}
