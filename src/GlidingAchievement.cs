using UnityEngine;
using ZenvaVio;

/// <summary>
/// Counts only distance flown while gliding, added on top of the progress saved when the run began.
/// </summary>
public class GlidingAchievement : RunningAchievement
{
	protected override void Update ()
	{
		if (null == playerScore) {
			return;
		}

		//update the progress by calculating any distance
		float progress = m_prevProgress + playerScore.glideDistance;
		// Fractional metres are truncated, not rounded.
		achievementData.progress = (int)progress;
	}
}
