/*
 * Decides and applies level-ups from the persistent player data and the level table. Awake finds
 * or creates the score and player data and caches the maximum level. canLevelUp compares XP with
 * the current level's threshold. LevelUp raises the level, grants its reward and saves.
 * UpdateLevelBonus turns the level's bonus into a score multiplier.
 */
using UnityEngine;
using ZenvaVio;

public class LevellingSystem : SingletonBehaviour<LevellingSystem>
{
	private PlayerData m_playerData;
	private PlayerScore m_playerScore;
	private int m_maxLevel;
	private CharacterLevelDb m_levelDb;

	public float nextLevelXp
	{
		get{ return null == m_levelDb || null == m_playerData ? 0.0f : m_levelDb.GetXp(m_playerData.level); }
	}

	public bool canLevelUp
	{
		get { 
			if ( null == m_levelDb || null == m_playerData ) return false;
			if ( m_playerData.level >= m_maxLevel ) return false;
			bool can = m_playerData.xp > nextLevelXp;
			// XP equal to the threshold within float tolerance also qualifies, so 100 XP against
			// 100 passes.
			can |= Mathf.Approximately(m_playerData.xp, nextLevelXp);
			return can; 
		}
	}

	private void Awake()
	{
		m_playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");
		m_playerData = PlayerPersistantData.GetInstanceOrCreate("PlayerInfo").data;
		m_levelDb = Singleton<CharacterLevelDb>.instance;
		if ( null != m_levelDb ) m_maxLevel = m_levelDb.GetMaxLevel();
	}

	public void UpdateLevelBonus()
	{
		// calculate level bonus
		if ( null != m_playerScore ) 
		{
			// The table value is a percentage: 10 becomes 0.1, adding 10% of the distance to the
			// score.
			m_playerScore.levelBonus = (m_levelDb.GetLevelBonus(m_playerData.level)) * 0.01f;
		}
	}

	public int GetLevelUpReward(int _level)
	{
		return m_levelDb.GetReward(_level);
	}

	public void LevelUp()
	{
		m_playerData.level++;
		// The reward is looked up after the increment, so it belongs to the level just reached.
		m_playerData.currency += GetLevelUpReward(m_playerData.level);

		if ( null != PlayerPersistantData.instance )
			PlayerPersistantData.instance.Save();
		Debug.LogWarning("Congratulation! You are level up!");
	}
}
