using UnityEngine;
using ZenvaVio;

/// <summary>
/// Player collision handler.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerCollisionHandler : CustomBehaviour {

	private float m_boundHalfLength = 0.0f;
	private Ray m_ray = new Ray();
	private Vector3 m_center = Vector3.zero;

	#region [-- Unity Events --]

	/*! 
 * Awake this instance.
 */
	private void Awake() {
		// Center and half-length are read once at Awake, so later changes to the collider are not
		// seen.
		Bounds bounds = collider.bounds;
		m_center = bounds.center - transform.position;
		m_boundHalfLength = bounds.extents.z;
	}

	/*! 
 * Raises the controller collider hit event.
 */
	/// <param name="_info">_info.</param>
	private void OnControllerColliderHit(ControllerColliderHit _info) {
		GameObject target = _info.gameObject;

		if (Global.IsObstacleTag(_info.collider.gameObject.tag)) {
			OnPlayerCollide(target, _info.point, _info.normal);
		}
	}

	/*! 
 * Update this instance.
 */
	private void Update() {

		// The ray starts from the rigidbody position plus the center offset taken at Awake, and
		// looks straight ahead.
		m_ray.origin = rigidbody.position + m_center;
		m_ray.direction = Vector3.forward;

		RaycastHit hit;
		if (Physics.Raycast(m_ray, out hit, 100.0f)) {

			if (gameObject.layer == hit.collider.gameObject.layer) {
				// ignore collision with self (player layer should be isolated correctly).
				return;
			}

			// Distance--Z part.
			if (Global.OBSTACLE_TAG == hit.collider.gameObject.tag && hit.distance < m_boundHalfLength) {
				// Can fire every frame while the obstacle stays within range.
				OnPlayerCollide(hit.collider.gameObject, hit.point, hit.normal);
			}
		}
	}
	#endregion [-- Unity Events --]

	/// <summary>
	/// Raises the player collide event.
	/// </summary>
	/// <param name="_other">_other.</param>
	private void OnPlayerCollide(GameObject _other, Vector3 _point, Vector3 _normal) {
		CollisionInfo hitInfo;
		hitInfo.point = _point;
		hitInfo.normal = _normal;

		Obstacle obstacle = _other.GetComponent<Obstacle>();
		ObjectCollisionHandler handler = _other.GetComponent<ObjectCollisionHandler>();

		// An Obstacle component takes precedence; a generic handler is used only when there is
		// none.
		if (null != obstacle) {
			obstacle.HandleCollision(gameObject, hitInfo);
		}
		else if (null != handler) {
			handler.HandleCollision(gameObject, hitInfo);
		}
	}
}
