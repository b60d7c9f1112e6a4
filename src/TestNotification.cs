/*
 * Empty MonoBehaviour whose Start does nothing when the component runs.
 */
using UnityEngine;

public class TestNotification : MonoBehaviour
{
	void Start ()
	{
	}
}
