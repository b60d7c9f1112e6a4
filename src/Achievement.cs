using System;
using ZenvaVio;
using UnityEngine;

[Serializable]
public class Achievement 
{
	/// <summary>
	/// BRONZE through GOLD map to indexes 0 to 2 in targets and rewards; NONE is -1 and means
	/// nothing is claimed yet.
	/// </summary>
	public enum Tier
	{
		NONE = -1,
		BRONZE = 0,
		SILVER,
		GOLD,
		MAX
	};

	public Tier tier = Achievement.Tier.NONE;
	public int tierIndex {
		get { return ( (int)tier); }
	}

	public delegate void ProgressionCompleteCallback(Achievement _achievement, Tier _prevTier, Tier _nextTier);
	public ProgressionCompleteCallback onProgressionComplete;

	/// <summary>
	/// Invokes when an achievement has been claimed.
	/// </summary>
	public Action<Achievement, int> onClaimed;

	#region editor fields
	public bool hidden;

	public string id = string.Empty;
	public string description = string.Empty;

	public int[] targets = new int[3];
	public int[] rewards = new int[3];

	public string gamecenterId = string.Empty;
	#endregion

	#region runtime fields
	[SerializeField]
	int m_progress;
	public int progress {
		get
		{
			return m_progress;
		}
		set
		{
			// Counts the targets reached before and after. Targets {10,50,100}, going from 5 to
			// 60 gives from -1 and to 1.
			int fromIndex = -1;
			int toIndex = -1;
			for ( int i = 0; i < 3; i ++ ) {
				if ( m_progress >= targets[i] ) {
					fromIndex++;
				}
				if ( value >= targets[i] ) {
					toIndex++;
				}
			}

			m_progress = value;
			if ( (toIndex > fromIndex) && (null != onProgressionComplete) ) {
				// The tiers passed are given as target indexes, not the claimed tier.
				onProgressionComplete(this, (Tier)fromIndex, (Tier)toIndex);
			}
		}
	}
	/// <summary>
	/// Clamp the progess per target point
	/// </summary>
	public int currentProgress 
	{
		get {
			// Example: tier NONE, targets {10,50,100}, progress 30 gives currentTarget 10 and a
			// value of 10.
			return Mathf.Clamp(progress, 0, currentTarget);
		}
	}

	/// <summary>
	/// Get achievement's progress in percent.
	/// </summary>
	public float currentProgressPercent 
	{
		get {
			var percent = 0f;
			if (currentTarget > 0) {
				percent = ((float)currentProgress)/currentTarget;
			}
			return percent;
		}
	}

	public int currentTarget 
	{
		get {
			if ( tier.CompareTo(Tier.GOLD) < 0 ) {
				// The target to reach is the one for the next tier; once at GOLD it stays on the
				// last target.
				return targets[tierIndex+1];
			} else {
				return targets[2];
			}
		}
	}

	public int nextReward 
	{
		get {
			if ( tier.CompareTo(Tier.GOLD) >= 0 ) {
				return rewards[2];
			} else {
				return rewards[tierIndex+1];
			}
		}
	}

	public bool canClaim 
	{
		get {
			// Progress must fill the current target, and nothing can be claimed at GOLD.
			return (tier.CompareTo(Tier.GOLD) < 0) &&
				   Mathf.Approximately(currentProgressPercent, 1f);
		}
	}

	public bool isAllCompleted {
		get {
			return (targets[2] <= progress);
		}
	}
	#endregion

	/// <summary>
	/// Claims the reward.
	/// </summary>
	/// <returns>The reward.</returns>
	public int Claim()
	{
		if ( !canClaim ) {
			Debug.LogWarning("Achievement " + id + " cannot be claimed either because the progression is not complete or it had reached the maximum tier.");
			return 0;
		}

		int reward = nextReward;
		//Go to next tier
		tier = (Tier)Mathf.Clamp(tierIndex+1, 0, (int)Tier.GOLD);
		//emit
		if(null != onClaimed) onClaimed(this, reward);

		return reward;
	}

	/// <summary>
	/// Reports the progress.
	/// </summary>
	public void ReportProgress()
	{
	}
}
