/*
 * Reacts to ObjectBouncing events. When the object flies off, it spawns a bump effect parented to
 * the bumper and a spinning effect under this object, and each frame it holds the spinning
 * effect's up axis at the given axis. On stop it destroys the spinning effect and disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectBouncing))]
public class BouncingEffect : MonoBehaviour {

	[SerializeField] private SelfDestroy m_bumpFxPrefab;
	[SerializeField] private GameObject m_spinningFxPrefab;
	private GameObject m_spinningFx;
	[SerializeField] private float m_spinningFxScale = 1f;

	private Vector3 m_spinningAxis = Vector3.zero;

	private void Awake() {
		ObjectBouncing bouncing = gameObject.GetComponent<ObjectBouncing>();
		bouncing.onObjectFlyingOff += ShowFx;
		bouncing.onStop += Stop;

		enabled = false;
	}

	public void ShowFx(Transform _bumper, Vector3 _impactPoint, Vector3 _spinningAxis) {
		// While a spinning effect exists, further fly-off events are ignored, so neither effect is
		// spawned twice.
		if (null != m_spinningFx)
			return;

		if (null != m_bumpFxPrefab) {
			var fx = Instantiate(m_bumpFxPrefab, _impactPoint, Quaternion.identity) as SelfDestroy;
			fx.transform.parent = _bumper;
		}

		if (null != m_spinningFxPrefab) {
			m_spinningFx = Instantiate(m_spinningFxPrefab) as GameObject;
			m_spinningFx.transform.parent = transform;
			m_spinningFx.transform.localPosition = Vector3.zero;
			// Set after parenting, so the axis is in world space whatever this object's rotation
			// is.
			m_spinningFx.transform.up = _spinningAxis;
			m_spinningFx.transform.localScale = new Vector3(m_spinningFxScale, m_spinningFxScale, m_spinningFxScale);

			m_spinningAxis = _spinningAxis;
		}

		enabled = true;
	}

	public void Stop() {
		if (null != m_spinningFx) {
			Destroy(m_spinningFx);
		}

		m_spinningFx = null;
		enabled = false;
	}

	private void Update() {
		if (null != m_spinningFx) {
			// keep the axis same as when it was created
			m_spinningFx.transform.up = m_spinningAxis;
		}
	}
}
