using System;
using UnityEngine;
using ZenvaVio;

/// <summary>
/// Unlocks once the stored best score reaches m_target, and opens the social page when the reward
/// is claimed.
/// </summary>
public class FBLikeAchievement : AchievementLogic
{
	[SerializeField]
	float m_target = 2000f;

	PlayerPersistantData m_playerInfo;

	PlayerPersistantData playerInfo
	{
		get 
		{
			if ( null == m_playerInfo ) {
				m_playerInfo = SingletonBehaviour<PlayerPersistantData>.instance;
			}
			return m_playerInfo;
		}
	}

	public override Achievement achievementData 
	{
		get {
			return base.achievementData;
		}
		set {
			base.achievementData = value;
			// Hidden once the tier reaches GOLD, so a claimed entry drops out of the popup.
			achievementData.hidden =  !(((achievementData != null) && (achievementData.tier.CompareTo(Achievement.Tier.GOLD) < 0)));
			if ( achievementData.hidden ) {
				Debug.Log("FB Like achievement was already claimed.");
			}
		}
	}

	protected override void OnEnable()
	{
		//check the achievement state
		if ( (achievementData == null) || (achievementData.tier.CompareTo(Achievement.Tier.GOLD) >= 0) ) {
			// Nothing left to track, so Update never runs for a claimed or missing achievement.
			enabled = false;
		} else {
			//add event delegate
			achievementData.onClaimed += OnClaimed;
		}
	}

	void OnDisable()
	{
		// Update disables the component on unlocking, so the delegate stays until the claim has
		// opened the page and moved the tier to GOLD.
		if ( (achievementData != null) && (achievementData.tier.CompareTo(Achievement.Tier.GOLD) >= 0) ) {
			//remove event delegate
			achievementData.onClaimed -= OnClaimed;
		}
	}

	/// <summary>
	/// Runs after Claim has already advanced the tier and paid the reward.
	/// </summary>
	void OnClaimed(Achievement _achievement, int _reward) {
		//open Facebook page
		Application.OpenURL( SocialManager.FB_PAGE_URL );
	}

	void Update( ) {
		//if the achievement has already claimed, disable the component
		if (achievementData.tier.CompareTo(Achievement.Tier.GOLD)>=0) {
			enabled = false;
			return;
		}

		//unlock the achievement when the current best score is beyond the target
		if ( (null != playerInfo) && (playerInfo.data.highScore >= m_target) ) {
			Debug.Log(string.Format("Unlocked FB Like achievement. Target: {0}, HighScore: {1}", m_target, playerInfo.data.highScore));
			// Jumping progress to the top target and the tier to SILVER leaves exactly one claim,
			// which moves the tier to GOLD.
			achievementData.progress = achievementData.targets[2];
			achievementData.tier = Achievement.Tier.SILVER;
			achievementData.hidden = false;
			enabled = false;
		} else {
			// Stays hidden from the list until the score threshold is met.
			achievementData.hidden = true;
		}
	}
}
