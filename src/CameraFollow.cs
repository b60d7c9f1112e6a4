/*
 * Moves this object toward a target's position and rotation after the other updates each frame,
 * easing each axis separately; setting a target turns the follower on, and clearing it turns it
 * off.
 */
using UnityEngine;

using ZenvaVio;

public class CameraFollow : CustomBehaviour {
	[SerializeField]
	private Transform	m_target;
	[SerializeField]
	private Vector3		m_translationInterpolationSpeed			= Vector3.zero;

	[SerializeField]
	private float		m_rotationInterpolationSpeed			= 5.0f;

	public Transform target {
		set {
			m_target = value;

			if(null != value) {
				enabled = true;
			}
			else {
				enabled = false;
			}
		}
	}

	public Vector3 translationInterpolationSpeed {
		get { return m_translationInterpolationSpeed; }
		set { m_translationInterpolationSpeed = value; }
	}

	private void Start () {
		// Runs the setter on the inspector value so the enabled flag matches whether a target
		// exists.
		target = m_target;
	}

	private void LateUpdate () {
		if(null == m_target) {
			Debug.LogError("Missing reference. Camera target has either been destroyed or never been set. ");
			this.enabled = false;
			return;
		}

		Vector3 targetPos	= m_target.position;
		Vector3 pos			= cachedTransform.position;

		// Set the position of the target
		pos.x = Mathf.Lerp(pos.x, targetPos.x, Time.deltaTime * m_translationInterpolationSpeed.x);
		pos.y = Mathf.Lerp(pos.y, targetPos.y, Time.deltaTime * m_translationInterpolationSpeed.y);
		pos.z = Mathf.Lerp(pos.z, targetPos.z, Time.deltaTime * m_translationInterpolationSpeed.z);
		cachedTransform.position = pos;

		// Set the rotation of the target
		Quaternion	currentRot		= m_target.rotation;
		Quaternion	camRot			= cachedTransform.rotation;
		cachedTransform.rotation	= Quaternion.Slerp(camRot
			, currentRot
			, Time.deltaTime * m_rotationInterpolationSpeed);
	}
}
