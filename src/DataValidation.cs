/*
 * Stores the hash code of the object given to UpdateHash and, every third LateUpdate, recomputes
 * it; a different value logs an error and quits the application.
 */
using UnityEngine;

public class DataValidation : MonoBehaviour
{
	public ScoreHash scoreHash;
	private object	m_data;
	private int		m_frameCount;
	private	const int SKIP_FRAME = 3;

	private void Awake()
	{
		scoreHash = new ScoreHash();
	}

	public void UpdateHash(object _data)
	{
		if ((scoreHash != null) && (_data != null))
		{
			scoreHash.hash = _data.GetHashCode();
		}

		m_data = _data;
	}

	private void LateUpdate()
	{
		if ((scoreHash == null) || (m_data == null))
		{
			return;
		}

		// Frames count only while data is set; the check runs when the count reaches SKIP_FRAME
		// and then starts over.
		m_frameCount++;
		if (m_frameCount >= SKIP_FRAME)
		{
			int hash = m_data.GetHashCode();
			if (hash != scoreHash.hash)
			{
				Debug.LogError(string.Format("Invalid data. Memory data might has been compromised. Expected: {0}, Current: {1}", scoreHash.hash, hash));
				Application.Quit();
			}

			m_frameCount = 0;
		}
	}
}
