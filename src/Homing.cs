/*
 * Moves the object in a straight line toward target at speed units per second, snapping onto it
 * when one step would reach or pass it.
 */
using UnityEngine;
using ZenvaVio;

public class Homing : CustomBehaviour {

	public Transform	target; // null = no target
	public float		speed = 1f;
	public float		steerSpeed = 1f;
	public bool			stopOnReachTarget = true;

	private void Update() {
		if (null == target) {
			// A null target disables the component until something enables it again.
			enabled = false;
			return;
		}

		Vector3 pos = cachedTransform.position;
		float distance = (pos - target.position).magnitude;
		float interval = speed * Time.deltaTime;

		if (interval >= distance) {
			cachedTransform.position = target.position;

			// With stopOnReachTarget off, it keeps snapping onto a moving target every frame the
			// target is within one step.
			if (stopOnReachTarget) {
				enabled = false;
			}
		}

		else {
			Vector3 dir = (target.position - pos).normalized;
			cachedTransform.position = pos + dir * speed * Time.deltaTime;
		}
	}

}
