/*
 * Holds the player's social state in memory and mirrors it to Unity PlayerPrefs: the player's own
 * profile, the friend, neighbor and leader lists, the share and leaderboard refresh times, a
 * shared-to-SNS flag and a Game Center preference counter. Save writes every field under flat
 * string keys, and Load rebuilds every field from those keys, filling defaults where a key is
 * absent. Each PlayerInfo is spread over seven keys built as a prefix, a '.', and a field suffix.
 * The setter methods change memory and write to disk only where they call Save, while
 * DeletePlayerAccount and Reset remove stored keys. A new instance has zero-valued fields until
 * Load runs, so the Game Center counter starts at 0 rather than 3.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SocialData
{
	/// <summary>
	/// A list is stored as its count under the *_NUM key plus one key set per item, with the index
	/// appended to the prefix; friend 2's name, for example, is stored under "friend2.name".
	/// </summary>
	const string PLAYER_KEY = "player";
	const string FRIEND_NUM = "friend_num";
	const string FRIEND_KEY = "friend";
	const string NEIGHBOR_NUM = "neighbor_num";
	const string NEIGHBOR_KEY = "neighbor";
	const string LEADER_NUM = "leader_num";
	const string LEADER_KEY = "leader_key";

	/// <summary>
	/// Suffixes joined to a prefix with '.', giving seven keys per PlayerInfo, such as
	/// "player.pid".
	/// </summary>
	const string INFO_KEY_PID = "pid";
	const string INFO_KEY_FBID = "fbid";
	const string INFO_KEY_NAME = "name";
	const string INFO_KEY_PICURL = "picurl";
	const string INFO_KEY_SCORE = "score";
	const string INFO_KEY_RANK = "rank";
	const string INFO_KEY_GLOBAL = "global";

	const string LAST_HIGHSCORE_UPLOADED_KEY = "last_highscore_uploaded";
	const string LAST_LEADERBOARD_REFRESH_TIME_KEY = "last_leaderboard_refresh_time";
	const string LAST_GLOBAL_LEADERBOARD_REFRESH_TIME_KEY = "last_global_leaderboard_refresh_time";
	const string LAST_SHARE_TIME_KEY = "last_share_time";
	const string DID_SHARE_SNS_KEY = "did_share_sns";

	const string PREFER_GAME_CENTER_KEY = "prefer_gc";
	const string APPEAR_IN_GLOBAL_KEY = "appear_in_global";

	/// <summary>
	/// Used by Load when no count is stored; three MissOutGameCenter calls then take the counter
	/// from 3 to 0.
	/// </summary>
	const int PREFER_GAME_CENTER_DEFAULT_COUNT = 3;

	[SerializeField]
	private PlayerInfo m_player;
	public PlayerInfo player
	{
		set
		{
			m_player = value;
		}

		get
		{
			return m_player;
		}
	}

	[SerializeField]
	private List<PlayerInfo> m_friends;
    public List<PlayerInfo> friends
    {
		set
		{
			m_friends = value;
		}

		get
		{
			return m_friends;
		}
    }

	[SerializeField]
	private List<PlayerInfo> m_leaders;
    public List<PlayerInfo> leaders
    {
		set
		{
			m_leaders = value;
		}

		get
		{
			return m_leaders;
		}
    }

	[SerializeField]
	private List<PlayerInfo> m_neighbors;
    public List<PlayerInfo> neighbors
    {
		set
		{
			m_neighbors = value;
		}

		get
		{
			return m_neighbors;
		}
    }

	[SerializeField]
	private int m_lastHighscoreUploaded;
	public int lastHighscoreUploaded
	{
		set
		{
			m_lastHighscoreUploaded = value;
		}
		
		get
		{
			return m_lastHighscoreUploaded;
		}
	}
	
	[SerializeField]
	private System.DateTime m_lastLeaderboardRefreshTime;
	private System.DateTime lastLeaderboardRefreshTime
	{
		set
		{
			m_lastLeaderboardRefreshTime = value;
		}
		
		get
		{
			return m_lastLeaderboardRefreshTime;
		}
	}

	[SerializeField]
	private System.DateTime m_lastGlobalLeaderboardRefreshTime;
	private System.DateTime lastGlobalLeaderboardRefreshTime
	{
		set
		{
			m_lastGlobalLeaderboardRefreshTime = value;
		}
		
		get
		{
			return m_lastGlobalLeaderboardRefreshTime;
		}
	}
	
	[SerializeField]
	private System.DateTime m_lastShareTime;
	private System.DateTime lastShareTime
	{
		set
		{
			m_lastShareTime = value;
		}
		
		get
		{
			return m_lastShareTime;
		}
	}

	[SerializeField]
	private bool m_didShareSNS;

	[SerializeField]
	private int m_preferGameCenterCount;

	/// <summary>
	/// If no refresh time was ever stored, the field is DateTime.MinValue and the result is huge,
	/// roughly a billion minutes.
	/// </summary>
	public double TimeSinceLastGlobalLeaderboardRefreshInMinutes
	{
		get
		{
			Debug.Log("last global refresh at = " + m_lastGlobalLeaderboardRefreshTime);
			return System.DateTime.Now.Subtract(m_lastGlobalLeaderboardRefreshTime).TotalMinutes;
		}
	}

	public double TimeSinceLastLeaderboardRefreshInMinutes
	{
		get
		{
			Debug.Log("last refresh at = " + m_lastLeaderboardRefreshTime);
			return System.DateTime.Now.Subtract(m_lastLeaderboardRefreshTime).TotalMinutes;
		}
	}

	public bool didShareSNS
	{
		private set
		{
			m_didShareSNS = value;
		}

		get
		{
			return m_didShareSNS;
		}
	}

	private int preferGameCenterCount
	{
		set
		{
			m_preferGameCenterCount = value;
		}
		
		get
		{
			return m_preferGameCenterCount;
		}
	}

	/// <summary>
	/// Changes memory only, and the value is persisted at the next Save. Starting from 3, the count
	/// goes 2, 1, 0, and at 0 HasMissedOutGameCenterForever returns true.
	/// </summary>
	public void MissOutGameCenter()
	{
		--preferGameCenterCount;
	}

	public bool HasMissedOutGameCenterForever()
	{
		return preferGameCenterCount <= 0;
	}

	/// <summary>
	/// int.MaxValue is the marker checked by HasPreferredGameCenterForever. A later
	/// MissOutGameCenter would drop the value to MaxValue-1 and end that state.
	/// </summary>
	public void SetPreferGameCenterForever()
	{
		preferGameCenterCount = int.MaxValue;
	}

	public bool HasPreferredGameCenterForever()
	{
		return preferGameCenterCount == int.MaxValue;
	}
	
	public void SetLeaderboardRefreshTimeToNow()
	{
		m_lastLeaderboardRefreshTime = System.DateTime.Now;
		Save ();
	}

	public void SetGlobalLeaderboardRefreshTimeToNow()
	{
		m_lastGlobalLeaderboardRefreshTime = System.DateTime.Now;
		Save ();
	}

	/// <summary>
	/// Not saved here. Save skips MinValue times, so the share time already stored in PlayerPrefs
	/// stays there.
	/// </summary>
	public void ResetShareTime()
	{
		m_lastShareTime = System.DateTime.MinValue;
	}

	public void SetShareTimeToNow(bool forceSave = false)
	{
		m_lastShareTime = System.DateTime.Now;
		if (forceSave)
		{
			Save ();
		}
	}

	/// <summary>
	/// The early return when the value is unchanged means forceSave then writes nothing.
	/// </summary>
	public void SetFlagForShareSNS(bool value, bool forceSave = false)
	{
		if (value == didShareSNS)
		{
			return;
		}

		didShareSNS = value;

		if (forceSave)
		{
			Save ();
		}
	}

	public double TimeSinceLastShareInHours()
	{
		Debug.Log("last refresh at = " + m_lastShareTime);
		return System.DateTime.Now.Subtract(m_lastShareTime).TotalHours;
	}

	/// <summary>
	/// ToBinary packs the ticks and the DateTimeKind into one long. The long is stored as a decimal
	/// string because PlayerPrefs has no 64-bit type, and LoadDateTime reverses the conversion.
	/// </summary>
	private void SaveDateTime(string key, System.DateTime dt)
	{
		PlayerPrefs.SetString(key, dt.ToBinary().ToString());
	}
	
	/// <summary>
	/// An absent or empty key yields MinValue, which Save reads as "not set" and does not write
	/// back.
	/// </summary>
	private System.DateTime LoadDateTime(string key)
	{
		string dtStr = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(dtStr))
		{
			return System.DateTime.MinValue;
		}
		
		return System.DateTime.FromBinary(System.Convert.ToInt64(dtStr));
	}

	private void DeleteInfoKey(string key)
	{
		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_PID);

		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_FBID);
		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_NAME);
		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_PICURL);
		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_SCORE);
		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_RANK);
		PlayerPrefs.DeleteKey(key + "." + INFO_KEY_GLOBAL);
	}

	/// <summary>
	/// A null info writes nothing, so keys left at this prefix by an earlier save remain in place.
	/// </summary>
	private void SaveInfo(string key, PlayerInfo info)
	{
		if (null == info)
		{
			return ;
		}

		PlayerPrefs.SetString(key + "." + INFO_KEY_PID, info.ObjectId);

		PlayerPrefs.SetString(key + "." + INFO_KEY_FBID, info.FBID);
		PlayerPrefs.SetString(key + "." + INFO_KEY_NAME, info.Name);
		PlayerPrefs.SetString(key + "." + INFO_KEY_PICURL, info.PictureURL);
		PlayerPrefs.SetInt(key + "." + INFO_KEY_SCORE, info.Score);
		PlayerPrefs.SetInt(key + "." + INFO_KEY_RANK, info.Rank);
		PlayerPrefUtils.SetBool(key + "." + INFO_KEY_GLOBAL, info.HideFromGlobal);
	}
	
	/// <summary>
	/// Always builds a new object; absent keys give empty strings, zeros and false. As a result,
	/// player is never null after Load.
	/// </summary>
	private PlayerInfo LoadInfo(string key)
	{
		return new PlayerInfo()
		{
			ObjectId     = PlayerPrefs.GetString(key + "." + INFO_KEY_PID, string.Empty),
			FBID         = PlayerPrefs.GetString(key + "." + INFO_KEY_FBID, string.Empty),
			Name         = PlayerPrefs.GetString(key + "." + INFO_KEY_NAME, string.Empty),
			PictureURL   = PlayerPrefs.GetString(key + "." + INFO_KEY_PICURL, string.Empty),
			Score        = PlayerPrefs.GetInt(key + "." + INFO_KEY_SCORE, 0),
			Rank         = PlayerPrefs.GetInt(key + "." + INFO_KEY_RANK , 0),
			HideFromGlobal = PlayerPrefUtils.GetBool(key + "." + INFO_KEY_GLOBAL , false)
		};
	}
	
	/// <summary>
	/// A null list writes neither its count nor its items. When a list has shrunk, the count is
	/// updated but the higher-indexed keys stay; Load ignores them because it reads only up to the
	/// count. The final PlayerPrefs.Save flushes everything to disk.
	/// </summary>
	public void Save()
	{
		if (null != player)
		{
			SaveInfo(PLAYER_KEY, player);
		}

		if (null != friends)
		{
			int	fNum = friends.Count;
			PlayerPrefs.SetInt(FRIEND_NUM, fNum);
			
			for (int i = 0; fNum > i; i++)
			{
				SaveInfo(FRIEND_KEY + i, friends[i]);
			}
		}

		if (null != neighbors)
		{
			int	fNumNeighbors = neighbors.Count;	
			PlayerPrefs.SetInt(NEIGHBOR_NUM, fNumNeighbors);
			
			for (int i = 0; fNumNeighbors > i; i++)
			{
				SaveInfo(NEIGHBOR_KEY + i, neighbors[i]);
			}
		}

		if (null != leaders)
		{
			int	fNumLeaders = leaders.Count;	
			PlayerPrefs.SetInt(LEADER_NUM, fNumLeaders);
			
			for (int i = 0; fNumLeaders > i; i++)
			{
				SaveInfo(LEADER_KEY + i, leaders[i]);
			}
		}

		PlayerPrefs.SetInt(LAST_HIGHSCORE_UPLOADED_KEY, lastHighscoreUploaded);
		
		// MinValue marks a time that was never set or was cleared, so it is not written.
		if (System.DateTime.MinValue != lastShareTime)
		{
			SaveDateTime(LAST_SHARE_TIME_KEY, lastShareTime);
		}
		if (System.DateTime.MinValue != lastLeaderboardRefreshTime)
		{
			SaveDateTime(LAST_LEADERBOARD_REFRESH_TIME_KEY, lastLeaderboardRefreshTime);
		}
		if (System.DateTime.MinValue != lastGlobalLeaderboardRefreshTime)
		{
			SaveDateTime(LAST_GLOBAL_LEADERBOARD_REFRESH_TIME_KEY, lastGlobalLeaderboardRefreshTime);
		}

		PlayerPrefs.SetInt(PREFER_GAME_CENTER_KEY, preferGameCenterCount);
		PlayerPrefUtils.SetBool(DID_SHARE_SNS_KEY, didShareSNS);
		PlayerPrefs.Save();
	}
    
	/// <summary>
	/// Replaces all three lists with new ones sized by the stored counts, each 0 when absent, so
	/// the lists are never null after this call.
	/// </summary>
	public void Load()
	{
		player = LoadInfo(PLAYER_KEY);
		Debug.Log("Loading player info = " + player);

		int fNum = PlayerPrefs.GetInt(FRIEND_NUM, 0);
		int fNumNeighbors = PlayerPrefs.GetInt(NEIGHBOR_NUM, 0);
		int fNumLeaders = PlayerPrefs.GetInt(LEADER_NUM, 0);

		friends = new List<PlayerInfo>();
		neighbors = new List<PlayerInfo>();
		leaders = new List<PlayerInfo>();

		if (0 < fNum)
		{
			for (int i = 0; fNum > i; i++)
			{
				PlayerInfo	info = LoadInfo(FRIEND_KEY + i);
				friends.Add(info);
			}
		}
		
		if (0 < fNumNeighbors)
		{
			for (int i = 0; fNumNeighbors > i; i++)
			{
				PlayerInfo info = LoadInfo(NEIGHBOR_KEY + i);
				neighbors.Add(info);
			}
		}

		if (0 < fNumLeaders)
		{
			for (int i = 0; fNumLeaders > i; i++)
			{
				PlayerInfo info = LoadInfo(LEADER_KEY + i);
				leaders.Add(info);
			}
		}

		// -1 means no highscore was ever recorded; DeletePlayerAccount sets the same value.
		lastHighscoreUploaded = PlayerPrefs.GetInt(LAST_HIGHSCORE_UPLOADED_KEY, -1);

		lastShareTime = LoadDateTime(LAST_SHARE_TIME_KEY);
		lastLeaderboardRefreshTime = LoadDateTime(LAST_LEADERBOARD_REFRESH_TIME_KEY);
		lastGlobalLeaderboardRefreshTime = LoadDateTime(LAST_GLOBAL_LEADERBOARD_REFRESH_TIME_KEY);

		// Falls back to PREFER_GAME_CENTER_DEFAULT_COUNT, 3, when no count was stored.
		preferGameCenterCount = PlayerPrefs.GetInt(PREFER_GAME_CENTER_KEY, PREFER_GAME_CENTER_DEFAULT_COUNT);
		didShareSNS = PlayerPrefUtils.GetBool(DID_SHARE_SNS_KEY, false);
	}

	/// <summary>
	/// Removes only the player's Facebook-linked keys, "player.fbid" and "player.picurl", so the
	/// pid, name, score and rank are kept. Friend entries are deleted by the in-memory friends
	/// count, so the list must still be populated when this runs; keys beyond that count are left.
	/// </summary>
	private void DeleteFBAccountKeys()
	{
		PlayerPrefs.DeleteKey("player.fbid");
		PlayerPrefs.DeleteKey("player.picurl");
		PlayerPrefs.DeleteKey(FRIEND_NUM);

		if (null != friends && 0 < friends.Count)
		{
			int	fNum = friends.Count;
			
			for (int i = 0; fNum > i; i++)
			{
				DeleteInfoKey(FRIEND_KEY + i);
			}
		}

		PlayerPrefs.DeleteKey(LAST_HIGHSCORE_UPLOADED_KEY);
		PlayerPrefs.DeleteKey(LAST_LEADERBOARD_REFRESH_TIME_KEY);
	}

	/// <summary>
	/// The keys are deleted before friends is set to null, because DeleteFBAccountKeys reads
	/// friends.Count. The in-memory values are then set to what Load returns when those keys are
	/// missing: -1 and MinValue.
	/// </summary>
	public void DeletePlayerAccount()
	{
		DeleteFBAccountKeys();
		PlayerPrefs.Save();

		if (null != player)
		{
			player.FBID = string.Empty;
			player.PictureURL = string.Empty;
		}
		if (null != friends)
		{
			friends.Clear();
			friends = null;
		}

		lastHighscoreUploaded = -1;
		lastLeaderboardRefreshTime = System.DateTime.MinValue;
	}

	/// <summary>
	/// Removes stored keys only, and leaves the in-memory fields untouched, so a later Save writes
	/// them back. The player's pid, name, score, rank and global keys are not deleted.
	/// </summary>
	public void Reset()
	{
		DeleteFBAccountKeys();
		PlayerPrefs.DeleteKey(NEIGHBOR_NUM);
		PlayerPrefs.DeleteKey(LEADER_NUM);

		// Entries are deleted by the in-memory counts, which must match what was last saved for
		// every key to be removed.
		if (null != neighbors && 0 < neighbors.Count)
		{
			int	fNumNeighbors = neighbors.Count;
			
			for (int i = 0; fNumNeighbors > i; i++)
			{
				DeleteInfoKey(NEIGHBOR_KEY + i);
			}
		}

		if (null != leaders && 0 < leaders.Count)
		{
			int	fNumLeaders = leaders.Count;
			
			for (int i = 0; fNumLeaders > i; i++)
			{
				DeleteInfoKey(LEADER_KEY + i);
			}
		}

		PlayerPrefs.DeleteKey(LAST_GLOBAL_LEADERBOARD_REFRESH_TIME_KEY);
		PlayerPrefs.DeleteKey(LAST_SHARE_TIME_KEY);

		PlayerPrefs.DeleteKey (PREFER_GAME_CENTER_KEY);
		PlayerPrefs.DeleteKey (DID_SHARE_SNS_KEY);
		PlayerPrefs.Save();
	}
}
