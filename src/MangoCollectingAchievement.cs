using UnityEngine;
using ZenvaVio;

/// <summary>
/// Adds one point for every "mango_collected" message.
/// </summary>
public class MangoCollectingAchievement : AchievementLogic
{
	void Awake()
	{
		Messenger.Register( "mango_collected", OnPlayerCollectCoin );
	}

	void OnDestroy()
	{
		Messenger.Unregister( "mango_collected", OnPlayerCollectCoin );
	}

	void OnPlayerCollectCoin()
	{
		IncreaseProgress(1);
	}
}
