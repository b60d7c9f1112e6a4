using UnityEngine;

/// <summary>
/// The player's data and social data, kept in PlayerPrefs. Saving also records the app version
/// the data was saved by.
/// </summary>
public class PlayerPersistantData : PersistantData<PlayerPersistantData>
{
	const string KEY = "player_data.";

	public PlayerData data { get; private set; }
	public SocialData socialData { get; private set; }

	/// <summary>
	/// Level at the start of the last run; the shop animates the level-ups since then.
	/// </summary>
	public int prevLevel;

	public override void Reset()
	{
		data = new PlayerData();
		socialData = new SocialData();
		socialData.Load();
	}

	public override void Load()
	{
		Reset();
		data.name = PlayerPrefs.GetString(KEY + "name", data.name);
		data.currency = PlayerPrefs.GetInt(KEY + "currency");
		data.highScore = PlayerPrefs.GetInt(KEY + "high_score");
		data.lastHighScore = PlayerPrefs.GetInt(KEY + "last_high_score");
		data.lastScore = PlayerPrefs.GetInt(KEY + "last_score");
		data.totalScore = PlayerPrefs.GetInt(KEY + "total_score");
		data.level = PlayerPrefs.GetInt(KEY + "level");
		for (int i = 0; i < data.itemUpgrades.Length; ++i) {
			data.itemUpgrades[i] = PlayerPrefs.GetInt(KEY + "item_upgrade" + i, data.itemUpgrades[i]);
		}
		data.hasExtraTime = PlayerPrefUtils.GetBool(KEY + "has_extra_time", false);
		prevLevel = data.level;
	}

	public override void Save()
	{
		PlayerPrefs.SetString(KEY + "name", data.name);
		PlayerPrefs.SetInt(KEY + "currency", data.currency);
		PlayerPrefs.SetInt(KEY + "high_score", data.highScore);
		PlayerPrefs.SetInt(KEY + "last_high_score", data.lastHighScore);
		PlayerPrefs.SetInt(KEY + "last_score", data.lastScore);
		PlayerPrefs.SetInt(KEY + "total_score", data.totalScore);
		PlayerPrefs.SetInt(KEY + "level", data.level);
		for (int i = 0; i < data.itemUpgrades.Length; ++i) {
			PlayerPrefs.SetInt(KEY + "item_upgrade" + i, data.itemUpgrades[i]);
		}
		PlayerPrefUtils.SetBool(KEY + "has_extra_time", data.hasExtraTime);
		SystemUtils.SaveVersion();
		// Also flushes PlayerPrefs to disk.
		socialData.Save();
	}
}
