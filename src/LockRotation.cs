/*
 * Stores the world rotation at Start and puts it back in every LateUpdate, after the Update calls
 * have run.
 */
using UnityEngine;
using ZenvaVio;

public class LockRotation : CustomBehaviour {

	private Quaternion m_startRotation = Quaternion.identity;

	private void Start() {
		m_startRotation = cachedTransform.rotation;
	}

	private void LateUpdate() {
		cachedTransform.rotation = m_startRotation;
	}
}
