/*
 * Waits for player data, then removes the tutorial button once the saved high score reaches
 * m_disableScore.
 */
using UnityEngine;
using System.Collections;

public class TutorialButton : LoadLevelButton
{
	[SerializeField] float m_disableScore = 1000f;
	
	IEnumerator Start()
	{
		while (null == PlayerPersistantData.instance)
		{
			yield return null;
		}
		
		if (PlayerPersistantData.instance.data.highScore >= m_disableScore)
		{
			Destroy(gameObject);
		}
	}
}
