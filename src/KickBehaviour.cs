/// <summary>
/// Kick state that switches back to RUN once its animation finishes playing.
/// </summary>
public class KickBehaviour : RunningBehaviour {

	#region [-- Behaviours --]

	/*! 
 * Update this instance.
 */
	protected override void Update() {

		if (m_animationManager.isFinishPlaying) {
			characterData.state = CharacterData.State.RUN;
		}
	}
	#endregion
}
