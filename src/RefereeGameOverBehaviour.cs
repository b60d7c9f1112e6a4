using UnityEngine;

public class RefereeGameOverBehaviour : CharacterBehaviour {

	[SerializeField] protected AnimationSet[] m_endingAnimations = null;
	[SerializeField] private MeshRenderer m_redCard = null;
	/// <summary>
	/// The red card enable frame.
	/// </summary>
	[SerializeField] private int m_redCardEnableFrame = 51;

	#region [-- Behaviour --]

	/*! 
 * Raises the behaviour start event.
 */
	public override void OnBehaviourStart() {
		// Needs at least two ending animations: the first plays here, the second follows in
		// Update.
		m_animationManager.Play(m_endingAnimations[0]);
		ShowRedCard(false);
	}

	/// <summary>
	/// Shows the red card.
	/// </summary>
	/// <param name="_show">If set to <c>true</c> show.</param>
	private void ShowRedCard(bool _show) {

		if (null != m_redCard) {
			m_redCard.enabled = _show;
		}
	}

	/*! 
 * Update this instance.
 */
	protected override void Update() {

		// The card appears once the first ending passes m_redCardEnableFrame; when it ends, the
		// second starts and the player is set to OVER.
		if (m_animationManager.IsPlaying(m_endingAnimations[0])) {
			if (m_animationManager.isFinishPlaying) {
				m_animationManager.Play(m_endingAnimations[1]);
				GameController.instance.player.characterData.state = CharacterData.State.OVER;
			}
			else if (m_animationManager.playingAnim.GetFrame() > m_redCardEnableFrame) {
				ShowRedCard(true);
			}
		}
	}
	#endregion [-- Behaviour --]
}
