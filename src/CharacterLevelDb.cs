using UnityEngine;
using ZenvaVio;

/// <summary>
/// Character levels from the "character_level" table: one row a level (0 is the first), with the
/// total XP that completes it, its score bonus in percent and the mangoes paid on reaching it.
/// </summary>
public class CharacterLevelDb : Singleton<CharacterLevelDb>
{
	private const string TABLE_NAME = "character_level";

	private CsvTable m_table;

	public CharacterLevelDb()
	{
		m_table = Database.instance[TABLE_NAME];
	}

	/// <summary>
	/// Total XP needed to leave the level.
	/// </summary>
	public int GetXp(int _level)
	{
		return m_table.GetInt(_level.ToString(), "XP");
	}

	public int GetMaxLevel()
	{
		return m_table.rows.Length - 1;
	}

	public int GetLevelBonus(int _level)
	{
		return m_table.GetInt(_level.ToString(), "BONUS");
	}

	public int GetReward(int _level)
	{
		return m_table.GetInt(_level.ToString(), "REWARD");
	}

	/// <summary>
	/// How far the XP has filled the level, from 0 to 1.
	/// </summary>
	public float GetProgress(int _level, int _xp)
	{
		int from = _level > 0 ? GetXp(_level - 1) : 0;
		int to = GetXp(_level);
		return to > from ? Mathf.Clamp01((float)(_xp - from) / (to - from)) : 1f;
	}
}
