/*
 * A level object that a character kicks. It starts disabled, and Reset shows it as a frozen
 * kinematic body without gravity. On a character collision it bounces forward and upward and kicks
 * the character if it is kickable. It also spawns a hit effect attached to the character and plays
 * the kick sound.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(ObjectBouncing))]
public class KickOffBall : LevelObject
{
	[SerializeField] private Renderer m_fbPicture;
	public Texture friendTexture
	{
		// Writes to the shared material, so every renderer using that material shows the texture.
		set { if ( null != m_fbPicture ) m_fbPicture.sharedMaterial.mainTexture = value; }
	}

	[SerializeField] private SelfDestroy m_hitFxPrefab;
	[SerializeField] private TextMesh m_distanceText;
	private int m_distance;
	public int distance
	{
		get{ return m_distance; }
		set
		{
			m_distance = value;
			if ( null != m_distanceText ) 
			{
				// Zero or negative distances hide the label; 25 shows as "25m".
				if ( 0 < m_distance )
				{
					m_distanceText.text = m_distance + "m";
					m_distanceText.gameObject.SetActive(true);
				}
				else m_distanceText.gameObject.SetActive(false);
			}
		}
	}

	[SerializeField] private string m_kickSfx = string.Empty;

	protected override void Awake ()
	{
		base.Awake ();
		enabled = false;
	}

	public void Reset()
	{
		Show();
		collider.enabled = true;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		cachedTransform.rotation = Quaternion.identity;
	}

	protected override void OnCollideWithCharacter (GameCharacter _character, CollisionInfo _collisionInfo)
	{
		ObjectBouncing bouncing = gameObject.GetComponent<ObjectBouncing>();
		// The direction (0, 0.3, 1) normalises to about (0, 0.29, 0.96), mostly forward with a
		// slight lift.
		bouncing.Bounce(Vector3.zero, new Vector3(0, 0.3f, 1).normalized, Vector3.zero);

		if ( _character is IKickable ) 
		{
			(_character as IKickable).Kick();
		}

		if ( null != m_hitFxPrefab )
		{
			SelfDestroy hitFx = Instantiate(m_hitFxPrefab) as SelfDestroy;
			// The effect starts at the ball, offset by the prefab's own position, and then follows
			// the character.
			hitFx.transform.position += cachedTransform.position;
			hitFx.transform.parent = _character.cachedTransform;
		}

		SoundPlayer.PlaySfx(m_kickSfx);
	}
}
