/*
 * Adds 5000 to the saved player currency when invoked, if player data exists.
 */
using UnityEngine;

public class AddMangoButton : MonoBehaviour 
{
	public void AddMango()
	{
		if (null != PlayerPersistantData.instance)
			PlayerPersistantData.instance.data.currency += 5000;
	}
}
