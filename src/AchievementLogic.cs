/*
 * Base component that holds one Achievement, which subclasses advance through IncreaseProgress and
 * AchievementManager replaces on refresh. It turns itself off when there is no data or the tier is
 * GOLD or above.
 */
using UnityEngine;
using ZenvaVio;
using System;

public class AchievementLogic : CustomBehaviour
{
	[SerializeField]
	Achievement m_achievementData = new Achievement();
	public virtual Achievement achievementData 
	{
		get {return m_achievementData;} 
		set {m_achievementData = value;}
	}

	protected virtual void OnEnable()
	{
		//check the achievement state
		if ( (achievementData == null) || (achievementData.tier.CompareTo(Achievement.Tier.GOLD) >= 0) ) {
			enabled = false;
		}
	}

	protected void OnProgressionComplete(Achievement _achievement, Achievement.Tier _tier)
	{
		//check if the achievement has reached the highest tier
		if ( _tier.CompareTo(Achievement.Tier.GOLD) >= 0 ) {
			enabled = false;
		}
	}

	protected void IncreaseProgress( int _progression ) {
		// There is no enabled check here, so a disabled component still adds progress. The
		// progress setter raises the unlock event whenever a target is crossed.
		achievementData.progress += _progression;
	}
}
