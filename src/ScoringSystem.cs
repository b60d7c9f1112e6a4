/*
 * ScoreHash stores an integer XORed with a random mask chosen at construction, and XORs again on
 * read, so setting 42 reads back 42. ScoringSystem ends a run. ComputeFinalScore writes the score
 * into persistent data, flags a new high score and broadcasts SCORE_FINALIZED. SaveHighScore
 * records the score, and destroyed obstacles add extra points.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

[System.Serializable]
public class ScoreHash
{
	[SerializeField] private int m_hash;
	public int bitMask;

	public ScoreHash()
	{
		// Unity's integer Random.Range excludes its upper bound, so the mask ranges from 0 to
		// int.MaxValue - 1.
		bitMask = Random.Range(0, int.MaxValue);
	}

	public int hash
	{
		get{ return m_hash ^ bitMask; }
		set{ m_hash = value ^ bitMask; }
	}
}

public class ScoringSystem : SingletonBehaviour<ScoringSystem>
{
	public const string SCORE_FINALIZED = "score_finalized";

	private PlayerScore m_playerScore;
	private PlayerPersistantData m_playerInfo;
	public bool isNewHighScore{ get; private set; }

	[SerializeField] private int m_objectDestroyScore = 15;
	
	private IEnumerator Start()
	{
		m_playerScore = PlayerScore.instance;
		m_playerInfo = PlayerPersistantData.instance;

		// Waits one frame at a time until the obstacle manager exists, then subscribes.
		while ( null == ObstacleManager.instance )
		{
			yield return null;
		}
		ObstacleManager.instance.onPlayerHitObstacle += OnPlayerHitObstacle;
	}

	public void ComputeFinalScore()
	{
		if ( null != m_playerScore && null != m_playerInfo )
		{
			m_playerInfo.data.lastScore = m_playerScore.currentScore;
			m_playerInfo.data.totalScore += m_playerScore.currentScore;
			if ( 0 < m_playerScore.levelBonusScore ) m_playerScore.shouldPlayLevelBonusAnimation = true;
			// No save has happened yet, so the stored high score is still the previous one.
			isNewHighScore = (m_playerScore.currentScore > m_playerInfo.data.highScore);
			m_playerScore.currentScoreCopy = m_playerScore.currentScore;
			m_playerScore.levelBonusScoreCopy = m_playerScore.levelBonusScore;
			Messenger<PlayerScore>.Invoke(SCORE_FINALIZED, m_playerScore);
		}
	}

	public void SaveHighScore()
	{
		// Overwrites without comparing; isNewHighScore is where the comparison is made.
		m_playerInfo.data.lastHighScore = m_playerInfo.data.highScore;
		m_playerInfo.data.highScore = m_playerScore.currentScore;
	}

	private void OnPlayerHitObstacle(Obstacle _obstacle, Player _player)
	{
		switch(_obstacle.collisionResult)
		{
		case Obstacle.CollisionResult.OBJECT_DESTROYED:
			m_playerScore.extra += m_objectDestroyScore;
			break;
		}
	}
}
