/*
 * Adds one progress point for each mango-collected message, listening from Awake until OnDestroy.
 */
using UnityEngine;
using ZenvaVio;

public class MangoCollectingAchievement : AchievementLogic
{
	void Awake()
	{
		Messenger.Register( Coin.MANGO_COLLECTED_EVENT, OnPlayerCollectCoin );
	}

	void OnDestroy()
	{
		Messenger.Unregister( Coin.MANGO_COLLECTED_EVENT, OnPlayerCollectCoin );
	}

	void OnPlayerCollectCoin()
	{
		IncreaseProgress(1);
	}
}
