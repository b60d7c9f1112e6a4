/*
 * While an item-tagged collider stays in this trigger, its disabled Homing is aimed at target with
 * the item homing speeds and enabled. Checking homing.enabled sets each item up only once.
 */
using UnityEngine;
using ZenvaVio;

public class MagnetCollisionHandler : CustomBehaviour {

	public Transform target = null;

	#region [-- Trigger Events --]

	/*! 
 * Raises the trigger stay event.
 */
	/// <param name="_other">_other.</param>
	private void OnTriggerStay(Collider _other) {
		Homing homing = _other.gameObject.GetComponent<Homing>();

		if (_other.collider.gameObject.tag == Global.ITEM_TAG && null != target && null != homing && false == homing.enabled) {
			homing.target = target;
			homing.speed = ItemAttribute.instance.homingSpeed;
			homing.steerSpeed = ItemAttribute.instance.homingSteeringSpeed;
			homing.enabled = true;
		}
	}
	#endregion
}
