using UnityEngine;

/// <summary>
/// Behaviour after the player is dead
/// </summary>
public class DeadBehaviour : CharacterBehaviour {

	#region Member Variables

	[SerializeField] protected AnimationSet m_deadAnimation;
	#endregion

	#region Public

	/// <summary>
	/// When the player die, stop watching the input, play animation, and start counting down
	/// </summary>
	public override void OnBehaviourStart() {
		// Sideways movement is zeroed so the body is only pushed back.
		characterData.moveVec.x = 0;
		m_animationManager.Play(m_deadAnimation);
		Debug.LogWarning("PLAYER IS DEAD!");
	}

	#endregion

	#region Unity Callback

	protected override void Update() {
		if (!m_animationManager.isFinishPlaying) {
			// Knockback is subtracted once per frame while the death animation plays, not scaled
			// by time, and stops when the animation finishes.
			characterData.moveVec.z -= GamePlayAttribute.instance.knockbackSpeed;
		}
	}

	#endregion

}
