/*
 * Runs one play session as a state machine on GamePlayAttribute.gameState. Each state change calls
 * OnGameStateChange, which prepares objects and picks that state's per-frame handler from
 * m_stateHandlers. Update runs the start sequence in m_globalLogics and then that handler. PLAY
 * tracks distance, markers and walls; OVER banks mango and loads the CharacterInfo scene. Losing
 * all life moves to RETRY, from which Retry or FadeOutAndResume return through Resume, while End
 * closes the run as RESULT or OVER.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenvaVio;

public class GameController : SingletonBehaviour<GameController>
{
	/// <summary>
	/// Message names sent through Messenger; COUNTDOWN_START carries the countdown length,
	/// DISTANCE_MARKER_HIT the marker distance reached and MANGO_ADJUSTED the signed change in
	/// mango.
	/// </summary>
	public	const string COUNTDOWN_START = "countdown_start";
	public	const string COUNTDOWN_END = "countdown_end";
	public	const string DISTANCE_MARKER_HIT = "distance_marker_hit";
	public	const string MANGO_ADJUSTED = "mango_adjusted";
	public	const string USE_RETRY = "use_retry";
	public	const string END_GAME = "end_game";
	public	const string START_GAME = "start_game";
	private	const string MSG_CONTINUE_NUDGE = "MSG_CONTINUE_NUDGE";
	
	public Player playerPref;
	public Referee refereerPref;

	#region Private Static Variables
	private static int numPlay = 0;
	#endregion

	#region Private Member Variables
	/// <summary>
	/// Mango price of the next retry; each successful Retry spends it and then doubles it.
	/// </summary>
	[SerializeField] private	int		m_retryCost;
	[SerializeField] private	float	m_retryWaitTime = 10f;
	[SerializeField] private	GamePlayCamera	m_gamePlayCameraPrefab;
	[SerializeField] private	GameObject[]	m_invisibleWallPrefabs;
	[SerializeField] private	Vector3	m_cameraStartPos = Vector3.zero;
	/// <summary>
	/// Distances that raise DISTANCE_MARKER_HIT, taken in array order; past the last entry, further
	/// markers are multiples of it, as traced in UpdateGameplay.
	/// </summary>
	[SerializeField] private	int[]	m_distanceMarkers;

	private	GameObject[]	m_invisibleWalls;
	private	int		m_distanceMarkerIndex;
	private Player			m_player;
	public	Vector3			posStart;
	private	Referee			m_referee;
	public	Vector3			refereeStart;
	private CameraFollow	m_gamePlayCamera;

	private	GamePlayAttribute	m_gameData;
	private	PlayerScore			m_playerScore;
	private	PlayerPersistantData	m_playerInfo;
	private float		m_playerPrevZ;
	/// <summary>
	/// m_currentStateHandler holds the current state's per-frame logic, and m_globalLogics holds
	/// logic run before it in any state, such as UpdateStart.
	/// </summary>
	private System.Action m_currentStateHandler;
	private System.Action m_globalLogics;
	private	int			m_startPhase = 0;
	/// <summary>
	/// Indexed by GameState value; entries left unset stay null, so those states run nothing per
	/// frame.
	/// </summary>
	private	System.Action[]	m_stateHandlers = new System.Action[(int)GamePlayAttribute.GameState.MAX];
	private	ScoringSystem	m_scoreSystem;
	#endregion

	#region Property
	/// <summary>
	/// The first non-null lookup also subscribes OnGameStateChange, once only since later calls
	/// return the cache; Start's PLAY assignment goes through here, so that change is observed.
	/// </summary>
	private GamePlayAttribute gameData
	{
		get
		{
			if (null == m_gameData)
			{
				m_gameData = GamePlayAttribute.instance;
				if (null != m_gameData)
				{
					m_gameData.onStateChange += OnGameStateChange;
				}
			}

			return m_gameData;
		}
	}

	public int retryCost
	{
		get { return m_retryCost; }
		private set { m_retryCost = value; }
	}
	
	public float retryWaitTime
	{
		get { return m_retryWaitTime; }
	}

	public Player player
	{
		get { return m_player; }
	}

	private ScoringSystem scoreSystem
	{
		get
		{
			if (null == m_scoreSystem)
			{
				m_scoreSystem = ScoringSystem.instance;
			}
			
			return m_scoreSystem;
		}
	}
	#endregion

	private void Awake()
	{
		bool _newCreated = false;
		// An existing camera is reused as it is; only a newly created one is moved to
		// m_cameraStartPos.
		var instance = GamePlayCamera.GetInstanceOrCreate(m_gamePlayCameraPrefab, out _newCreated);
		if (_newCreated)
		{
			instance.cameraFollow.cachedTransform.position = m_cameraStartPos;
		}
		m_gamePlayCamera = instance.cameraFollow;

		m_playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");
		m_playerInfo = PlayerPersistantData.GetInstanceOrCreate("PlayerInfo");
		
		// Only PLAY and OVER get handlers; PAUSE is set to null and RETRY and RESULT are never
		// assigned, so nothing runs per frame in them.
		m_stateHandlers[(int)GamePlayAttribute.GameState.PLAY] = UpdateGameplay;
		m_stateHandlers[(int)GamePlayAttribute.GameState.PAUSE] = null;
		m_stateHandlers[(int)GamePlayAttribute.GameState.OVER] = UpdateGameOver;
		m_invisibleWalls = new GameObject[m_invisibleWallPrefabs.Length];
		
		for (int _i = 0; _i < m_invisibleWallPrefabs.Length; _i++)
		{
			m_invisibleWalls[_i] = Instantiate(m_invisibleWallPrefabs[_i]) as GameObject;
		}

		PlayerScore _scoreInstance = PlayerScore.instance;
		if (null != _scoreInstance)
		{
			_scoreInstance.Reset();
		}
		
		InitPlayer();
	}

	/// <summary>
	/// Adds _mangoCount to the saved currency and broadcasts the change; Retry passes a negative
	/// count to spend. Nothing happens without player data.
	/// </summary>
	private void SaveMango(int _mangoCount)
	{
		if (null != m_playerInfo)
		{
			// record all mango collected during gameplay
			m_playerInfo.data.currency += _mangoCount;
			m_playerInfo.Save();

			Messenger<int>.Invoke(MANGO_ADJUSTED, _mangoCount);	
		}
	}

	private void UpdateGameOver()
	{
		System.GC.Collect();
		
		Debug.Log(PlayerScore.instance);

		// Banked here, once the run is really over: an extra time bought at the retry goes back to PLAY before this runs.
		SaveMango(gameData.mango);

		// Moving to NONE clears the current handler in OnGameStateChange, so this method runs for
		// one frame only.
		gameData.gameState = GamePlayAttribute.GameState.NONE;
		if (null != ScreenFader.instance)
		{
			ScreenFader.instance.Fade(Color.clear, Color.clear, 0.25f);
			ScreenFader.instance.onFinishFading += OnUpdateGameOverDone;
		}
	}

	private void OnUpdateGameOverDone()
	{
		ScreenFader.instance.onFinishFading -= OnUpdateGameOverDone;

		Application.LoadLevel("CharacterInfo");
	}

	public void Start()
	{
		gameData.gameState = GamePlayAttribute.GameState.PLAY;
		GameCharacter.pause = false;
		gameData.Reset();
		m_startPhase = 0;
		// UpdateStart removes itself from m_globalLogics after its second frame.
		m_globalLogics += UpdateStart;
	}

	private void InitPlayer()
	{
		// A player already in the scene is reused, otherwise one is made from playerPref; it is
		// placed at posStart but stays disabled until UpdateStart.
		Player _player = FindObjectOfType<Player>();
		if (null != _player)
		{
			m_player = _player;
			Debug.Log("There was already a player object in the scene.");
		}
		else if (null != playerPref)
		{
			m_player = Instantiate(playerPref) as Player;
			Debug.Log("Player object instantiated");
		}
		
		if (null != m_player)
		{
			m_player.cachedTransform.position = posStart;
			m_player.enabled = false;
			// numPlay is never changed, so the name is always "Player0".
			m_player.name = "Player" + numPlay;
		}

		Referee _referee = FindObjectOfType<Referee>();
		if (null != _referee)
		{
			m_referee = _referee;
			Debug.Log("There was already a referee object in the scene.");
		}
		else if (null != refereerPref)
		{
			m_referee = Instantiate(refereerPref) as Referee;
			Debug.Log("Refree object instantiated");
		}

		if (null != m_referee)
		{
			m_referee.cachedTransform.position = refereeStart;
			m_referee.player = m_player;
			m_referee.enabled = false;
		}
	}

	private void OnPlayerStateChanged(CharacterData.State _prev, CharacterData.State _next)
	{
		if (_next == CharacterData.State.DEAD)
		{
			gameData.gameState = GamePlayAttribute.GameState.RETRY;
		}
	}
	
	private void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		// Leaving PAUSE is handled before entering the next state, so PAUSE to PLAY re-enables
		// both characters before PLAY activates their objects.
		switch (_prev)
		{
			case GamePlayAttribute.GameState.PAUSE:
			{
				GameCharacter.pause = false;
				
				if (null != m_player)
				{
					m_player.enabled = true;
				}

				if (null != m_referee)
				{
					m_referee.enabled = true;
				}
			}
			break;
		}

		switch (_next)
		{
			case GamePlayAttribute.GameState.RETRY:
			{
				// Entering RETRY settles the final score, saves it only when it is a new high
				// score, then shows a nudge toward the next leaderboard target.
				if (null != scoreSystem)
				{
					scoreSystem.ComputeFinalScore();
					if (scoreSystem.isNewHighScore)
					{
						scoreSystem.SaveHighScore();
					}
				}

				ShowSNSNotification();
			}
			break;

			case GamePlayAttribute.GameState.PLAY:
			{
				// do not show interstitial if player finished before showing ad.
				// The ad isn't properly displayed if player restart again within this time.
				if (null != ChartboostManager.instance)
				{
					ChartboostManager.instance.DoNotShowInterstitial();
				}

				if (null != m_player)
				{
					m_player.gameObject.SetActive(true);
				}
				
				if (null != m_referee)
				{
					m_referee.gameObject.SetActive(true);
				}

				if (null != m_gamePlayCamera)
				{
					m_gamePlayCamera.gameObject.SetActive(true);
				}

				// Only a fresh start from NONE refreshes the level bonus and sends START_GAME;
				// returning to PLAY from PAUSE or RETRY does not.
				if (_prev == GamePlayAttribute.GameState.NONE)
				{
					if (null != LevellingSystem.instance)
					{
						LevellingSystem.instance.UpdateLevelBonus();
					}
					Messenger.Invoke(START_GAME);
				}
			}
			break;

			case GamePlayAttribute.GameState.PAUSE:
			{
				GameCharacter.pause = true;

				if (null != m_player)
				{
					m_player.enabled = false;
				}

				if (null != m_referee)
				{
					m_referee.enabled = false;
				}
			}
			break;

		}

		// NONE and MAX get no handler, stopping per-frame state logic; any other state takes its
		// table entry, which may be null.
		if (_next != GamePlayAttribute.GameState.NONE &&
			_next != GamePlayAttribute.GameState.MAX)
		{
			m_currentStateHandler = m_stateHandlers[(int)_next];
		}
		else
		{
			m_currentStateHandler = null;
		}
	}

	/// <summary>
	/// The phone sending the app to the background pauses a run in play; PausePopup resumes it.
	/// </summary>
	private void OnApplicationPause(bool _paused)
	{
		// Only a run in PLAY is paused; a zero timeScale also holds the half-second invincibility
		// wait, which counts scaled time.
		if (_paused && GamePlayAttribute.GameState.PLAY == gameData.gameState)
		{
			Time.timeScale = 0f;
			gameData.gameState = GamePlayAttribute.GameState.PAUSE;
		}
	}

	/// <summary>
	/// Succeeds only when the player holds at least retryCost mango, else nothing changes. Example:
	/// cost 100 and 250 mango leave 150 and a cost of 200, so a second retry is refused.
	/// </summary>
	public bool Retry()
	{
		bool _retried = (retryCost <= m_playerInfo.data.currency);
		if (_retried)
		{
			SaveMango(-retryCost);
			Messenger.Invoke(USE_RETRY);
			
			retryCost += retryCost;
			Resume();
		}

		return _retried;
	}

	public void Stop()
	{
		gameData.gameState = GamePlayAttribute.GameState.NONE;
	}

	public void FadeOutAndResume()
	{
		if (null != ScreenFader.instance)
		{
			// Fades from white to fully transparent over half a second while Resume restarts play
			// at once, and a countdown of 3 is broadcast.
			ScreenFader.instance.Fade(Color.white, new Color(0f, 0f, 0f, 0f), 0.5f);
			ScreenFader.instance.onFinishFading += OnScreenFadeDone;
		}

		Resume();
		Messenger<int>.Invoke(COUNTDOWN_START, 3);
	}

	private void OnScreenFadeDone()
	{
		if (null == ScreenFader.instance) return;
		
		ScreenFader.instance.onFinishFading -= OnScreenFadeDone;
		ScreenFader.instance.enabled = false;
	}
	
	public void End()
	{
		if (gameData.gameState == GamePlayAttribute.GameState.RESULT ||
		   	gameData.gameState == GamePlayAttribute.GameState.OVER)
		{
			return;
		}

		LevellingSystem _levellingSys = LevellingSystem.instance;
		bool _newScore = (null != scoreSystem) && scoreSystem.isNewHighScore;
		bool _levelUp = (null != _levellingSys) && _levellingSys.canLevelUp;
		
		// A new high score or an available level-up sends the run to RESULT; otherwise OVER, whose
		// handler banks mango and leaves the scene. Calls made while already in RESULT or OVER are
		// ignored.
		if (_newScore || _levelUp)
		{
			gameData.gameState = GamePlayAttribute.GameState.RESULT;
		}
		else
		{
			gameData.gameState = GamePlayAttribute.GameState.OVER;
		}

		Messenger.Invoke(END_GAME);
	}

	public void Resume()
	{
		// Both characters restart where they stand, not at their start positions, and life returns
		// to starterLife.
		m_player.Reset(m_player.cachedTransform.position);
		m_referee.Reset(m_referee.cachedTransform.position);

		gameData.life = gameData.starterLife;

		if (null != m_gamePlayCamera)
		{
			m_gamePlayCamera.target = m_player.cameraRoot;
			m_gamePlayCamera.cachedTransform.position = m_player.cameraRoot.position;
		}

		ClearObstacles();
		// The player stays invincible for 0.5 seconds of scaled time, and the state returns to
		// PLAY last.
		StartCoroutine(MakePlayerInvincibleOnResume());

		gameData.gameState = GamePlayAttribute.GameState.PLAY;
	}

	private	IEnumerator MakePlayerInvincibleOnResume()
	{
		m_player.isInvincible = true;
		yield return new WaitForSeconds(0.5f);
		m_player.isInvincible = false;
	}

	private	void ClearObstacles()
	{
		// Example: player z 50 with playerSafeDistance 20 clears obstacles with 70 and coins with
		// 80; the current item is stashed.
		float _triggerZ = player.cachedTransform.position.z + GamePlayAttribute.instance.playerSafeDistance;
		if (null != ObstacleManager.instance)
		{
			ObstacleManager.instance.Clear(_triggerZ);
		}

		if (null != CoinManager.instance)
		{
			CoinManager.instance.Clear(_triggerZ + 10f);
		}

		if (null != ItemManager.instance)
		{
			ItemManager.instance.Stash(ItemManager.instance.currentItem);
		}
	}

	private void Update()
	{
		if (null != m_globalLogics)
		{
			m_globalLogics();
		}
		
		if (null != m_currentStateHandler)
		{
			m_currentStateHandler();
		}
	}

	private void UpdateGameplay()
	{
		float _playerZ = m_player.cachedTransform.position.z;
		if (_playerZ > 0f)
		{
			// Example: z moving from 10 to 10.5 with distanceMultiplier 2 gives a step of 1, added
			// to the score with whether the player is flying.
			gameData.stepDistance = (_playerZ - m_playerPrevZ) * gameData.distanceMultiplier;
			m_playerScore.AddDistance(gameData.stepDistance, m_player.isFlying);
			
			int _distanceMarker = m_distanceMarkers.Length;
			// Inside the array the marker is its entry; past it, the last entry times (index -
			// length + 2). Example: {100, 250, 500} gives 1000 at index 3 and 1500 at index 4. At
			// most one marker fires per frame.
			int _markDistance = (_distanceMarker > m_distanceMarkerIndex) ? m_distanceMarkers[m_distanceMarkerIndex] : m_distanceMarkers[_distanceMarker - 1] * (m_distanceMarkerIndex - _distanceMarker + 2);
			if (_markDistance <= m_playerScore.distance)
			{
				Messenger<int>.Invoke(DISTANCE_MARKER_HIT, _markDistance);
				m_distanceMarkerIndex++;
			}

			// moving forward the invisible wall based on the player.
			for (int _i = 0; _i < m_invisibleWalls.Length; _i++)
			{
				Vector3 _wallPos = m_invisibleWalls[_i].transform.position;
				_wallPos.z = _playerZ;
				m_invisibleWalls[_i].transform.position = _wallPos;
			}

			m_playerPrevZ = _playerZ;
		}
		else
		{
			// At z 0 or below, distance and step are zeroed so the next forward frame measures
			// from 0.
			m_playerPrevZ = 0f;
			gameData.stepDistance = 0f;
			m_playerScore.distance = 0f;
		}

		if (gameData.life <= 0 && gameData.gameState != GamePlayAttribute.GameState.NONE)
		{
			gameData.gameState = GamePlayAttribute.GameState.RETRY;
		}
	}

	private void UpdateStart()
	{
		// Phase 0 resets and enables the player and aims the camera at it; phase 1, a frame later,
		// does the referee and unhooks this method, leaving m_startPhase at 2.
		switch (m_startPhase)
		{
			case 0:
			if (null != m_player)
			{
				m_player.Reset(posStart);
				m_player.enabled = true;
			}

			if (null != m_gamePlayCamera)
			{
				m_gamePlayCamera.target = m_player.cameraRoot;
			}
			break;

			case 1:
			if (null != m_referee)
			{
				m_referee.Reset(refereeStart);
				m_referee.enabled = true;
			}
			m_globalLogics -= UpdateStart;
			break;
		}

		m_startPhase++;
	}

	//----------------------------------------------------------------
	// Social Networkg Scene
	//----------------------------------------------------------------
	private void ShowSNSNotification()
	{
		// A missing instance or a rank of 0 stops the nudge. Example: target score 1200 and
		// current score 1000 show the localized text with 200 and the target's name for 3 seconds;
		// a current score above the target shows nothing.
		SocialManager _sm = SocialManager.instance;
		Localization _loc = Localization.instance;
		KickOffBonusManager _kickOffBonus = KickOffBonusManager.instance;
		PlayerScore _playerScore = PlayerScore.instance;

		if (_sm == null)
		{
			Debug.LogWarning("[NotificationMessage.ShowSNSNotification] SocialManager is null or player does not connect to social network.");
			return;
		}

		if (_loc == null)
		{
			Debug.LogWarning("[NotificationMessage.ShowSNSNotification] Cannot find Localization instance.");
			return;
		}

		if (_kickOffBonus == null)
		{
			Debug.LogWarning("[NotificationMessage.ShowSNSNotification] Cannot find KickOffBonusManager instance.");
			return;
		}

		if (_playerScore == null)
		{
			Debug.LogWarning("[NotificationMessage.ShowSNSNotification] Cannot find PlayerScore instance.");
			return;
		}

		if (_kickOffBonus.playerRank == 0)
		{
			//
			// You are the king.
			//
			Debug.Log("This player is a top ranker on leaderboard.");
			return;
		}

		PlayerInfo _nextTarget = _kickOffBonus.nextTargetInfo;
		int _distToGo = _nextTarget.Score - _playerScore.currentScore;
		if (_distToGo < 0) return;

		string _nudgeMsg = _loc.Get(MSG_CONTINUE_NUDGE);
		_nudgeMsg = string.Format(_nudgeMsg, _distToGo, _nextTarget.Name);

		Messenger<string, float>.Invoke("notif_display", _nudgeMsg, 3f);
	}
}
