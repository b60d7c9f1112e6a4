/*
 * Tunable item values: invincibility duration and homing move and steering speeds.
 */
using UnityEngine;
using ZenvaVio;

public class ItemAttribute : SingletonBehaviour<ItemAttribute>
{
	public float invincibleTime = 5.0f;
	public float homingSpeed = 15.0f;
	public float homingSteeringSpeed = 100.0f;
}
