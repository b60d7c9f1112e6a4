/*
 * Measures a floor segment along z by summing the lengths of its child FloorPatch components and
 * subtracting an overlap offset. Awake caches the patches, while CalculateTotalLength collects
 * them again and reads collider bounds directly.
 */
using UnityEngine;
using ZenvaVio;

public class Floor : DataComponent 
{
	private FloorPatch[] m_patches;
	
	[SerializeField]
	private float m_errorOffset = 0.5f;
	
	public float errorOffset
	{
		get
		{
			return m_errorOffset;
		}
		
		set
		{
			m_errorOffset = value;
		}
	}
	
	public float totalLength
	{
		get
		{
			if (!isDataValid)
			{
				return 0f;
			}
			
			float _length = 0f;
			for (int i = 0; i < m_patches.Length; ++i)
			{
				_length += m_patches[i].length;
			}
			// Example: patches of 10 and 20 with the default offset give 30 - 0.5 = 29.5.
			return _length - m_errorOffset;
		}
	}

	public bool isDataValid
	{
		get { return null != m_patches; }
	}
	
	void Awake()
	{
		m_patches = GetComponentsInChildren<FloorPatch>();
		
		if (!isDataValid)
		{
			Debug.LogError("[Floor] One of the data is invalid!");
			return;
		}
	}
	
	public float CalculateTotalLength()
	{
		float _length = 0f;
		m_patches = GetComponentsInChildren<FloorPatch>();
		for (int i = 0; i < m_patches.Length; ++i)
		{
			_length += m_patches[i].CalculateLength();
		}
		return _length - m_errorOffset;
	}
}
