/*
 * Moves an object toward negative z once the camera follow transform comes within m_startDistance
 * of it, during play only. The move is scaled by the gameplay time scale. The object destroys
 * itself after losing all its children.
 */
using UnityEngine;
using ZenvaVio;
public class MovingObject : CustomBehaviour
{
	public float		m_speed;
	public float		m_startDistance;
	private bool		m_bStart;
	/// <summary>
	/// Shared by all instances and looked up once, as soon as the camera exists.
	/// </summary>
	private static Transform m_mainCameraTransform = null;
	private static Transform mainCameraTransform 
	{
		get{
			if(null == m_mainCameraTransform 
				&& null != GamePlayCamera.instance) 
			{
				m_mainCameraTransform = GamePlayCamera.instance.cameraFollow.cachedTransform;
			}
			return m_mainCameraTransform;
		}
	}

	void Start () 
	{
		m_bStart = false;
	}

	void FixedUpdate () 
	{
		if(m_bStart && GamePlayAttribute.GameState.PLAY == GamePlayAttribute.instance.gameState) 
		{
			Vector3 position = cachedTransform.position;
			// The object moves m_speed units per second toward the camera, scaled by the gameplay
			// time scale.
			position.z -= m_speed * Time.fixedDeltaTime * GamePlayAttribute.instance.timeScale;
			cachedTransform.position = position;
		}
	}
	
	void Update() 
	{
		if(!m_bStart && null != mainCameraTransform 
						&& GamePlayAttribute.GameState.PLAY == GamePlayAttribute.instance.gameState)
		{			
			float diff = cachedTransform.position.z - mainCameraTransform.position.z;
			if(diff < m_startDistance ) 
			{
				m_bStart = true;
				// This catches up for the frames already past the trigger point. With a start
				// distance of 50, a gap of 40 and a game speed of 20, that is 0.5 seconds; at a
				// speed of 10 and a time scale of 1, the object jumps back 5 units.
				float deltaTime = (m_startDistance - diff) / GamePlayAttribute.instance.speed;
				Vector3 position = cachedTransform.position;
				
				position.z -= m_speed * deltaTime * GamePlayAttribute.instance.timeScale;
				cachedTransform.position = position;
				
				Rigidbody[] rigidBodies = gameObject.GetComponentsInChildren<Rigidbody>();
				foreach(Rigidbody rigidbody in rigidBodies) 
				{
					// Child bodies are set to continuous detection with gravity off once movement
					// starts.
					rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
					rigidbody.useGravity = false;
				}
			}
		}
		
		// Destroy Object if all child objects have been destroyed.
		if(cachedTransform.childCount == 0) 
		{
			Rigidbody[] rigidBodies = gameObject.GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody rigidbody in rigidBodies) 
			{
				// All remaining bodies are frozen in place before the object is destroyed.
				rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
				rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
				rigidbody.useGravity = false;
			}
			DestroyObject(gameObject);
		}
	}
}
