/*
 * Spins the object about m_axis at m_speed degrees per second, relative to the rotation it had at
 * Awake. BeginRotate sets the starting angle and enables updates.
 */
using UnityEngine;

public class ObjectRotation : ZenvaVio.CustomBehaviour {

	public Vector3 axis {
		get { return m_axis; }
		set { m_axis = value; }
	}

	public float speed {
		get { return m_speed; }
		set { m_speed = value; }
	}

	[SerializeField] private float m_speed = 180f;
	[SerializeField] private Vector3 m_axis = Vector3.up;
	[SerializeField] private bool m_playOnAwake = true;
	private float m_angle = 0f;
	private Quaternion m_initialRotation = Quaternion.identity;

	private void Awake() {
		m_initialRotation = cachedTransform.rotation;

		if (m_playOnAwake) {
			BeginRotate();
		}
		else {
			enabled = false;
		}
	}

	public void BeginRotate(float _startingAngle = 0) 
	{
		m_angle = _startingAngle;
		enabled = true;
	}

	private void Update() {
		// The angle keeps growing without wrapping.
		m_angle += m_speed * Time.deltaTime;
		// The axis rotation is applied after the base rotation, so the axis is taken in the
		// object's starting frame.
		cachedTransform.localRotation = m_initialRotation * Quaternion.AngleAxis(m_angle, m_axis);
	}
}
