using UnityEngine;

/// <summary>
/// Effect that destroys its own GameObject once its lifetime has passed.
/// </summary>
public class SelfDestroy : MonoBehaviour
{
	[SerializeField] float m_lifeTime = 1.0f;

	void Start()
	{
		Destroy(gameObject, m_lifeTime);
	}
}
