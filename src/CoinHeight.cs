using UnityEngine;

/// <summary>
/// Editor-facing asset that stores a height array for each named coin location.
/// </summary>
public class CoinHeight : ScriptableObject {

	// Get height for particular location
	public float GetHeight(int loc, int jumpIndex)
	{
		int jumpLength = GetJumpLength(loc);
		// Indices past the end are clamped to the last height, so a single-height location returns
		// that height for every jump index.
		jumpIndex = Mathf.Min(jumpIndex, jumpLength - 1);
		return m_heightArrayForEachLocation[loc].m_heights[jumpIndex];
	}
	
	// Set height for particular location
	public void SetHeight(int loc, int jumpIndex, float height)
	{
		int jumpLength = GetJumpLength(loc);
		jumpIndex = Mathf.Min(jumpIndex, jumpLength - 1);
		m_heightArrayForEachLocation[loc].m_heights[jumpIndex] = height;
	}
	
	// Get jump length for particular location
	public int GetJumpLength(int loc)
	{
		return m_heightArrayForEachLocation[loc].m_heights.Length;
	}
	
	// Set configuration array length
	public void SetLocationNum(int numLocation)
	{
		// All locations are cleared; each slot is null until SetLocationHeight fills it.
		m_heightArrayForEachLocation = new HeightArray[numLocation];
	}
	
	// Get jump index within that particular height array
	public int GetJumpStartLocation(int jumpLoc)
	{
		return m_heightArrayForEachLocation[jumpLoc].m_startLocation;
	}
	
	// Add configuration for a particular location, with a particular name, and a single height value
	public void SetLocationHeight(int loc, string name, float height)
	{
		m_heightArrayForEachLocation[loc] = new HeightArray();
		m_heightArrayForEachLocation[loc].m_locationName = name;
		m_heightArrayForEachLocation[loc].m_heights = new float[1];
		m_heightArrayForEachLocation[loc].m_heights[0] = height;
	}
	
	// Add configuration for a particular location, with a particular name, and an array of height
	public void SetLocationHeight(int loc, string name, float[] heightArray)
	{
		m_heightArrayForEachLocation[loc] = new HeightArray();
		m_heightArrayForEachLocation[loc].m_locationName = name;
		// The heights are copied, so later edits to the caller's array do not affect the asset.
		m_heightArrayForEachLocation[loc].m_heights = new float[heightArray.Length];
		for (int index = 0; index < heightArray.Length; index++)
		{
			m_heightArrayForEachLocation[loc].m_heights[index] = heightArray[index];
		}
	}
	
	// Data structure for height sturct
	[System.Serializable]
	public class HeightArray
	{
		public string m_locationName;
		public float[] m_heights;
		public int m_startLocation;
	}
	
	public HeightArray[] m_heightArrayForEachLocation;
	/// <summary>
	/// Index 0 is "None", so popup index i maps to location i - 1.
	/// </summary>
	private string[] m_uiPopupOptions; // "None" followed by the location names
	
	public string[] UIPopupOptions
	{
		get
		{
			// Rebuilt whenever the location count changes, because the cached array is not
			// serialized.
			if(null == m_uiPopupOptions || m_uiPopupOptions.Length != m_heightArrayForEachLocation.Length + 1)
			{
				UpdateUIPopupOptions();
			}
				
			return m_uiPopupOptions;
		}
	}
	
	public void UpdateUIPopupOptions()
	{
		m_uiPopupOptions = new string[m_heightArrayForEachLocation.Length + 1];
		m_uiPopupOptions[0] = "None";
		for(int i = 0; i < m_heightArrayForEachLocation.Length; i++)
		{
			m_uiPopupOptions[i + 1] = m_heightArrayForEachLocation[i].m_locationName;
		}
	}
}
