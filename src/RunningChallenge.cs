using ZenvaVio;

/// <summary>
/// Adds the distance run today, without the glided part, as RunningAchievement measures it.
/// </summary>
public class RunningChallenge : ChallengeLogic
{
	/// <summary>
	/// The metres of the current run already counted; the distance starts again from 0 with each run.
	/// </summary>
	int m_counted;

	void Update()
	{
		GamePlayAttribute gameData = SingletonBehaviour<GamePlayAttribute>.instance;
		PlayerScore playerScore = SingletonBehaviour<PlayerScore>.instance;
		if ( null == gameData || null == playerScore || gameData.gameState != GamePlayAttribute.GameState.PLAY ) {
			return;
		}

		int run = (int)(playerScore.distance - playerScore.glideDistance);
		if ( run < m_counted ) {
			m_counted = 0;
		}
		IncreaseProgress(run - m_counted);
		m_counted = run;
	}
}
