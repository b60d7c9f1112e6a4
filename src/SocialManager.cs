using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Facebook;
using Parse;
using ZenvaVio;

/// <summary>
/// Facebook sign-in and friends, the friends and global leaderboards kept on Parse, the upload of the
/// player's own PlayerInfo, Game Center login and the share reward. Parse tasks are waited for in
/// coroutines, so every callback runs on the main thread.
/// </summary>
public class SocialManager : SingletonBehaviour<SocialManager>
{
	public const string FB_PAGE_URL = "http://link.example/facebook";

	const string FB_PERMISSIONS = "public_profile,user_friends";
	const int LEADER_COUNT = 10;
	/// <summary>
	/// Neighbours fetched on each side of the player's global rank.
	/// </summary>
	const int NEIGHBOR_RANGE = 2;
	const double FRIENDS_REFRESH_MINUTES = 5.0;
	const double SHARE_REWARD_PERIOD_HOURS = 24.0;
	const int PICTURE_SIZE = 50;

	/// <summary>
	/// Mangoes paid for an invite share, at most once a period.
	/// </summary>
	public int shareRewardAmount = 100;

	private Action<bool> m_connectCallback;
	private Action m_profileCallback;
	private Action<List<PlayerInfo>> m_friendsCallback;
	private Action<List<PlayerInfo>, List<PlayerInfo>> m_leaderboardCallback;
	private Action<bool> m_gameCenterCallback;

	private PlayerData playerData
	{
		get { return PlayerPersistantData.instance.data; }
	}

	private SocialData socialData
	{
		get { return PlayerPersistantData.instance.socialData; }
	}

	/// <summary>
	/// The player's own row, carrying the local name and high score.
	/// </summary>
	public PlayerInfo CachedPlayer
	{
		get
		{
			PlayerInfo player = socialData.player;
			player.Name = playerData.name;
			player.Score = playerData.highScore;
			return player;
		}
	}

	/// <summary>
	/// The friends by descending score, without the player; null when there are none.
	/// </summary>
	public List<PlayerInfo> LeaderboardList
	{
		get
		{
			List<PlayerInfo> friends = socialData.friends;
			return (null != friends && 0 < friends.Count) ? friends : null;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		FB.Init(OnFBInitialized);
	}

	/// <summary>
	/// A player who signed in before is signed in again.
	/// </summary>
	private void OnFBInitialized()
	{
		if (!FB.IsLoggedIn && HasAuthorizedFB())
		{
			ConnectFB(null);
		}
	}

	public bool IsConnectedToFB()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// True once the player has signed in to Facebook and has not disconnected since.
	/// </summary>
	public bool HasAuthorizedFB()
	{
		return !string.IsNullOrEmpty(socialData.player.FBID);
	}

	/// <summary>
	/// Signs in to Facebook and answers onConnected. On success the profile's name becomes the
	/// player's, then "fb_login" is sent and onProfileUpdated runs.
	/// </summary>
	public void ConnectFB(Action<bool> onConnected, Action onProfileUpdated = null)
	{
		m_connectCallback = onConnected;
		m_profileCallback = onProfileUpdated;
		FB.Login(FB_PERMISSIONS, OnFBLogin);
	}

	private void OnFBLogin(FBResult result)
	{
		bool success = string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn;
		if (success && socialData.player.FBID != FB.UserId)
		{
			// Nothing has been uploaded for this account yet.
			socialData.player.FBID = FB.UserId;
			socialData.lastHighscoreUploaded = -1;
		}
		Debug.Log("Facebook login: " + (success ? FB.UserId : result.Error));
		if (null != m_connectCallback) { m_connectCallback(success); }
		if (success)
		{
			FB.API("/me", HttpMethod.GET, OnFBProfile);
		}
	}

	private void OnFBProfile(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogWarning("Facebook profile failed: " + result.Error);
			return;
		}
		playerData.name = (string)JsonNode.Parse(result.Text)["name"];
		socialData.player.Name = playerData.name;
		PlayerPersistantData.instance.Save();
		Messenger.Invoke("fb_login");
		if (null != m_profileCallback) { m_profileCallback(); }
	}

	/// <summary>
	/// Signs out and forgets the account's Facebook id and friends.
	/// </summary>
	public void DisconnectFB()
	{
		FB.Logout();
		socialData.DeletePlayerAccount();
		socialData.Save();
		Messenger.Invoke("fb_logout");
	}

	/// <summary>
	/// Refreshes the friends from Facebook and their rows from Parse when forced or when the last
	/// refresh is old; callback(friends) follows. False when not signed in, else socialData.friends
	/// may be shown meanwhile.
	/// </summary>
	public bool FetchFriendsInfo(Action<List<PlayerInfo>> callback, bool forceRefresh)
	{
		if (!IsConnectedToFB())
		{
			return false;
		}
		m_friendsCallback = callback;
		if (forceRefresh || socialData.TimeSinceLastLeaderboardRefreshInMinutes >= FRIENDS_REFRESH_MINUTES)
		{
			FB.API("/me/friends", HttpMethod.GET, OnFBFriends);
		}
		return true;
	}

	private void OnFBFriends(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogWarning("Facebook friends failed: " + result.Error);
			return;
		}
		List<PlayerInfo> friends = new List<PlayerInfo>();
		foreach (JsonNode friend in JsonNode.Parse(result.Text)["data"].AsArray())
		{
			friends.Add(new PlayerInfo { FBID = (string)friend["id"], Name = (string)friend["name"] });
		}
		StartCoroutine(QueryFriends(friends));
	}

	/// <summary>
	/// Each friend who has a row on Parse is replaced by it; the others keep a score of 0.
	/// </summary>
	private IEnumerator QueryFriends(List<PlayerInfo> friends)
	{
		Task<IEnumerable<PlayerInfo>> task = new ParseQuery<PlayerInfo>()
			.WhereContainedIn("fbid", friends.ConvertAll(f => f.FBID)).OrderByDescending("score").FindAsync();
		while (!task.IsCompleted) { yield return null; }
		if (task.IsFaulted)
		{
			Debug.LogWarning("Querying friends failed: " + task.Exception.InnerException.Message);
			yield break;
		}
		foreach (PlayerInfo row in task.Result)
		{
			// Rows come by descending score, so a friend with several rows takes the best one.
			int index = friends.FindIndex(f => f.FBID == row.FBID && string.IsNullOrEmpty(f.ObjectId));
			if (index >= 0) { friends[index] = row; }
		}
		friends.Sort((a, b) => b.Score.CompareTo(a.Score));
		socialData.friends = friends;
		socialData.SetLeaderboardRefreshTimeToNow();
		if (null != m_friendsCallback) { m_friendsCallback(friends); }
	}

	/// <summary>
	/// Queries the top players and the player's neighbours; callback(leaders, neighbors) follows.
	/// False when the player has no row yet ("user_created" tells when it has).
	/// </summary>
	public bool GetGlobalLeaderboard(Action<List<PlayerInfo>, List<PlayerInfo>> callback)
	{
		if (string.IsNullOrEmpty(socialData.player.ObjectId))
		{
			return false;
		}
		m_leaderboardCallback = callback;
		StartCoroutine(QueryGlobalLeaderboard());
		return true;
	}

	/// <summary>
	/// The player's Rank is 1 + the number of higher scores, or 0 when the player's row is among the
	/// leaders (no neighbours then). Neighbours exclude the player, by descending score.
	/// </summary>
	private IEnumerator QueryGlobalLeaderboard()
	{
		PlayerInfo player = CachedPlayer;
		ParseQuery<PlayerInfo> shown = new ParseQuery<PlayerInfo>().WhereNotEqualTo("hide_opt", true);
		ParseQuery<PlayerInfo> ranked = shown.OrderByDescending("score").ThenBy("name");
		Task<IEnumerable<PlayerInfo>> leadersTask = ranked.Limit(LEADER_COUNT).FindAsync();
		Task<int> aboveTask = shown.WhereGreaterThan("score", player.Score).CountAsync();
		while (!leadersTask.IsCompleted || !aboveTask.IsCompleted) { yield return null; }
		if (leadersTask.IsFaulted || aboveTask.IsFaulted)
		{
			Debug.LogWarning("Querying the global leaderboard failed.");
			yield break;
		}
		List<PlayerInfo> leaders = new List<PlayerInfo>(leadersTask.Result);
		List<PlayerInfo> neighbors = new List<PlayerInfo>();
		player.Rank = leaders.Exists(player.HasSameId) ? 0 : aboveTask.Result + 1;
		if (player.Rank > 0)
		{
			Task<IEnumerable<PlayerInfo>> neighborsTask = ranked.WhereNotEqualTo("objectId", player.ObjectId)
				.Skip(Mathf.Max(0, player.Rank - 1 - NEIGHBOR_RANGE)).Limit(NEIGHBOR_RANGE * 2).FindAsync();
			while (!neighborsTask.IsCompleted) { yield return null; }
			if (neighborsTask.IsFaulted)
			{
				Debug.LogWarning("Querying the neighbours failed: " + neighborsTask.Exception.InnerException.Message);
				yield break;
			}
			neighbors.AddRange(neighborsTask.Result);
		}
		socialData.leaders = leaders;
		socialData.neighbors = neighbors;
		socialData.SetGlobalLeaderboardRefreshTimeToNow();
		if (null != m_leaderboardCallback) { m_leaderboardCallback(leaders, neighbors); }
	}

	/// <summary>
	/// Uploads the player's row when the high score beats the last upload or the row has unsaved
	/// changes (as the option to hide from the global ranking); "user_created" follows the first
	/// upload and "highscore_updated" every upload.
	/// </summary>
	public void TryUploadPlayerInfo()
	{
		if (playerData.highScore > socialData.lastHighscoreUploaded || socialData.player.IsDirty)
		{
			StartCoroutine(UploadPlayerInfo());
		}
	}

	private IEnumerator UploadPlayerInfo()
	{
		PlayerInfo player = CachedPlayer;
		bool created = string.IsNullOrEmpty(player.ObjectId);
		int score = player.Score;
		Task task = player.SaveAsync();
		while (!task.IsCompleted) { yield return null; }
		if (task.IsFaulted)
		{
			Debug.LogWarning("Uploading the player failed: " + task.Exception.InnerException.Message);
			yield break;
		}
		socialData.lastHighscoreUploaded = score;
		socialData.Save();
		if (created) { Messenger.Invoke("user_created"); }
		Messenger.Invoke("highscore_updated");
	}

	/// <summary>
	/// Hands callback the player's picture: a placeholder, as nothing is downloaded here.
	/// </summary>
	public void LoadPlayerPicture(GameObject target, PlayerInfo player, Action<GameObject, Texture> callback)
	{
		callback(target, new Texture2D(PICTURE_SIZE, PICTURE_SIZE));
	}

	/// <summary>
	/// callback (may be null) and "gamecenter_login" get the answer.
	/// </summary>
	public void LoginGameCenter(Action<bool> callback)
	{
		m_gameCenterCallback = callback;
		Social.localUser.Authenticate(OnGameCenterAuthenticated);
	}

	private void OnGameCenterAuthenticated(bool success)
	{
		if (null != m_gameCenterCallback) { m_gameCenterCallback(success); }
		Messenger<bool>.Invoke("gamecenter_login", success);
	}

	/// <summary>
	/// Forgets the callbacks of pending Facebook and leaderboard requests.
	/// </summary>
	public void ClearCallbacks()
	{
		m_connectCallback = null;
		m_profileCallback = null;
		m_friendsCallback = null;
		m_leaderboardCallback = null;
	}

	public void ClearGameCenterCallbacks()
	{
		m_gameCenterCallback = null;
	}

	/// <summary>
	/// True when the last share reward is at least a period old.
	/// </summary>
	public bool CanClaimShareReward()
	{
		return socialData.TimeSinceLastShareInHours() >= SHARE_REWARD_PERIOD_HOURS;
	}

	/// <summary>
	/// The phone's share sheet answers here by UnitySendMessage: "true" when the message was shared.
	/// </summary>
	public void OnAndroidShareResult(string result)
	{
		SystemUtils.OnAndroidShareCallback("true" == result);
	}
}
