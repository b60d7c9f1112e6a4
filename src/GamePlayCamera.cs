/*
 * Exposes the CameraFollow component on the same object, fetched once in Awake, through the
 * singleton.
 */
using UnityEngine;
using ZenvaVio;

[RequireComponent(typeof(CameraFollow))]
public class GamePlayCamera : SingletonBehaviour<GamePlayCamera>
{
	private CameraFollow m_cameraFollow;
	public CameraFollow cameraFollow{ get{ return m_cameraFollow; } }

	private void Awake()
	{
		m_cameraFollow = gameObject.GetComponent<CameraFollow>();
	}
}
