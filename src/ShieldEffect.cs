/*
 * Plays an enlarge clip on Start. After Stop it plays a shrink clip and destroys the object once
 * that clip is no longer playing.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class ShieldEffect : ZenvaVio.CustomBehaviour {

	[SerializeField]
	private AnimationClip m_enlargeAnim;
	[SerializeField]
	private AnimationClip m_shrinkAnim;

	private bool m_stopping;

	private void Awake() {
		// A clip is added under its own name only when the Animation component lacks it, so Play
		// can find it by name.
		if (null != m_enlargeAnim && null == animation[m_enlargeAnim.name]) {
			animation.AddClip(m_enlargeAnim, m_enlargeAnim.name);
		}

		if (null != m_shrinkAnim && null == animation[m_shrinkAnim.name]) {
			animation.AddClip(m_shrinkAnim, m_shrinkAnim.name);
		}
	}

	private void Start() {
		if (null != m_enlargeAnim) {
			animation.Play(m_enlargeAnim.name);
		}
	}

	public void Stop() {
		if (null != m_shrinkAnim) {
			animation.Play(m_shrinkAnim.name);
		}

		m_stopping = true;
	}

	private void Update() {
		if (m_stopping) {
			// Without a shrink clip, the object is destroyed on the first Update after Stop.
			if (null == m_shrinkAnim || !animation.IsPlaying(m_shrinkAnim.name)) {
				Destroy(gameObject);
			}
		}
	}
}
