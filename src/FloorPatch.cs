using UnityEngine;
using ZenvaVio;

[RequireComponent(typeof(Collider))]
public class FloorPatch : DataComponent
{
	[SerializeField]
	private float m_length;
	
	public float length
	{
		get { return m_length;}
	}

	// Unity Lifecycle.
	void Awake()
	{
		Collider _collider = gameObject.GetComponent<Collider>();
		Vector3 _extent = _collider.bounds.extents;
		// The length along z is taken from the collider bounds once at Awake, e.g. an extent of 5
		// gives 10.
		m_length = _extent.z * 2;
		
		Renderer[] _allContainedRenderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer _renderer in _allContainedRenderers)
		{
			_renderer.receiveShadows = false;	// disable receiving shadow to avoid self shadowing.
			_renderer.castShadows = false;		// disable casting shadow to avoid render glitch with perspective shadow.
		}
	}
	
	public float CalculateLength()
	{
		Collider _collider = gameObject.GetComponent<Collider>();
		// Reads the current bounds instead of the cached value, so it reflects any change made
		// after Awake.
		return _collider.bounds.size.z;
	}
}
