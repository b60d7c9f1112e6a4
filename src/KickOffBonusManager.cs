/// <summary>
/// Management system of the kick-off-bonus item. It will update the information about the next kick-off player and instantiate the coin ball.
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenvaVio;
using Facebook;

/// <summary>
/// Holds one reusable ball and two pending rewards: a count of overtaken leaderboard targets and
/// the last distance marker hit. Each recycled coin slot may become the ball's position while a
/// reward is pending, and kicking or passing the ball clears one reward.
/// </summary>
public class KickOffBonusManager : LevelObjectManager<KickOffBonusManager>
{
    public delegate void PlayerRankUpdateCallback(int _newPlayerRank, PlayerInfo _overTakenTarget, PlayerInfo _nextTarget);
    
    /// <summary>
    /// UpdatePlayerRank raises a new target's score to at least this much above the previous
    /// target's score, so consecutive targets are never closer than 100 points.
    /// </summary>
    private const int MIN_SCORE_DIFF = 100;
    
    [SerializeField]
    private int m_kickOffBonus = 20;
    [SerializeField]
    private KickOffBall m_ballPrefab;
    [SerializeField]
    private Texture2D m_defaultTexture;
    
    /// <summary>
    /// Created once in Awake and reused for every placement, so only one ball can be in the level
    /// at a time.
    /// </summary>
    private KickOffBall m_ball;

    /// <summary>
    /// Counts down toward the top; 0 means no further target exists or ranking hasn't started,
    /// which stops the overtake check in Update.
    /// </summary>
    private int m_playerRank = 0;
    private List<PlayerInfo> m_players = null;
    private Texture m_targetAvatar = null;
    private PlayerScore m_playerScore = null;
    private PlayerInfo m_playerTargetInfo;
    /// <summary>
    /// Avatars are added as each target's picture finishes loading and removed oldest-first by
    /// OnCoinPlace, one per target ball placed.
    /// </summary>
    private Queue<Texture> m_targetPictures = new Queue<Texture>();
    private SocialManager m_socialManager = null;
    /// <summary>
    /// Overtaken targets whose ball has not yet been kicked or passed by the camera.
    /// </summary>
    private int m_numOvertakenTarget = 0;
    /// <summary>
    /// A non-zero value means a distance ball is pending; it is set to 0 once that ball is kicked
    /// or passed.
    /// </summary>
    private int m_distanceMarker = 0;
    
    public System.Action<Texture> onFriendAvatarChange;
    public PlayerRankUpdateCallback onPlayerRankUpdated;
    
    public Texture targetAvatar
    {
        get { return m_targetAvatar; }
    }
    
    public int targetScoreDiff
    {
        get
        {
            if (null != m_playerTargetInfo && null != m_playerScore)
            {
                // Example: target 1200 and current score 1000 give 200; once the player is ahead,
                // the result stays at 0.
                int _scoreDiff = m_playerTargetInfo.Score - m_playerScore.currentScore;
                return Mathf.Max(_scoreDiff, 0);
            }
            
            return 0;
        }
    }
    
    public int playerRank
    {
        get { return m_playerRank; }
    }
    
    public PlayerInfo nextTargetInfo
    {
        get { return m_playerTargetInfo; }
    }
    
    public int numPlayer
    {
        get
        {
            // Before InitPlayerRank sets the list, the player alone is counted.
            int _count = 1;
            if (null != m_players)
            {
                _count = m_players.Count;
            }
            return _count;
        }
    }
    
    private int numOvertakenTarget
    {
        get { return m_numOvertakenTarget; }
        set
        {
            m_numOvertakenTarget = Mathf.Max(0, value);
        }
    }
    
    // Unity Lifecycle.
    void Awake()
    {
        m_playerTargetInfo = new PlayerInfo();
        if (null != m_ballPrefab)
        {
            m_ball = Instantiate(m_ballPrefab) as KickOffBall;
            m_ball.playerCollisionCallback += OnPlayerKickBall;
            // Hidden until OnCoinPlace positions and shows it.
            m_ball.gameObject.SetActive(false);
            
            objectInstances.Add(m_ball);
        }
    }
    
    void OnEnable()
    {
        Messenger<int>.Register(GameController.DISTANCE_MARKER_HIT, OnDistanceMarkerHit);
    }
    
    void OnDisable()
    {
        Messenger<int>.Unregister(GameController.DISTANCE_MARKER_HIT, OnDistanceMarkerHit);
    }
    
    void OnDistanceMarkerHit(int marker)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // message reaching a destroyed manager is ignored.
        if (null == this)
        {
            return;
        }
        
        m_distanceMarker = marker;
    }
    
    /// <summary>
    /// Waits one frame at a time for each singleton in turn, so m_playerScore is set before
    /// InitPlayerRank can run and before Update's overtake check can pass.
    /// </summary>
    IEnumerator Start()
    {
        while (null == SocialManager.instance)
        {
            yield return null;
        }
        m_socialManager = SocialManager.instance;
        
        while (null == PlayerScore.instance)
        {
            yield return null;
        }
        m_playerScore = PlayerScore.instance;
        
        while (null == GamePlayAttribute.instance)
        {
            yield return null;
        }
        
        GamePlayAttribute _gameData = GamePlayAttribute.instance;
        if (GamePlayAttribute.GameState.PLAY == _gameData.gameState)
        {
            InitPlayerRank();
            
        }
        else
        {
            _gameData.onStateChange += OnGameStateChange;
        }
    }
    
    void OnGameStateChange(GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
    {
        // Only the NONE to PLAY transition starts ranking; other transitions into PLAY leave it
        // unchanged.
        if (GamePlayAttribute.GameState.NONE == _prev && GamePlayAttribute.GameState.PLAY == _next)
        {
            InitPlayerRank();
        }
    }
    
    /// <summary>
    /// Triggered when coins are recycled. Randomly placed the kick-off bonus ball if the player has overtaken any target or crossed any distance marker.
    /// </summary>
    public bool OnCoinPlace(Coin _coin, CoinManager.CoinPos _coinPos)
    {
        // Nothing pending, no ball, or the ball already showing: the slot is left alone and false
        // is returned.
        if ((numOvertakenTarget == 0 && m_distanceMarker == 0)
            || (null == m_ball || m_ball.gameObject.activeSelf))
        {
            return false;
        }
        Vector3 _coinBottom = _coinPos.pos;
        
        // Put the ball in place.
        m_ball.Reset();
        m_ball.cachedTransform.position = _coinBottom;
        m_ball.gameObject.SetActive(true);
        
        // When both rewards are pending, the target ball is placed first and the distance marker
        // waits for a later slot.
        if (numOvertakenTarget > 0)
        {
            // Take the oldest avatar in the queue.
            Texture _friendTexture = m_targetPictures.Count > 0 ? m_targetPictures.Dequeue() : m_defaultTexture;
            m_ball.friendTexture = _friendTexture;
            Debug.Log("Placing a ball with avatar: " + _friendTexture.GetNativeTextureID());
            
            // Distance 0 is how OnPlayerKickBall and OnCameraPass tell a target ball from a
            // distance ball when choosing which reward to clear.
            m_ball.distance = 0; // Hack: to line up the distance requirment, we specify 0.
        }
        else if (m_distanceMarker > 0)
        {
            // Place the distance ball with a default texture.
            m_ball.distance = m_distanceMarker;
            m_ball.friendTexture = m_defaultTexture;
        }
        
        return true;
    }
    
    /*
     * Event handlers
     */
     
    // Add the kick-off bonus when the player kicks the ball.
    void OnPlayerKickBall(LevelObject _object, Player _player)
    {
        if (_object == m_ball)
        {
            if (m_ball.distance == 0)
            {
                // Each kicked target ball consumes one overtaken target; the property setter keeps
                // the count from going below 0.
                numOvertakenTarget -= 1;
            }
            else
            {
                m_distanceMarker = 0;
            }
            
            Timer _timer = Timer.GetTimer("Ball Timer");
            _timer.onFinishCallback += () =>
            {
                m_ball.gameObject.SetActive(false);
            };
            // The kicked ball stays visible for 2 seconds before it is hidden.
            _timer.CountDown(2.0f);
            
            if (null != PlayerScore.instance)
            {
                PlayerScore.instance.kickOffBonus += m_kickOffBonus;
            }
        }
    }
     
    // Hide the ball once the camera has passed it.
    protected override void OnCameraPass(LevelObject _object)
    {
        base.OnCameraPass(_object);
        if (_object == m_ball)
        {
            m_ball.gameObject.SetActive(false);
            
            // A kicked ball's collider stays off until the ball is placed again; OnPlayerKickBall
            // has already cleared its reward.
            if (!m_ball.collider.enabled)
            {
                return;
            }
            
            // A ball the player missed still clears its reward, the same way a kick does.
            if (m_ball.distance == 0)
            {
                numOvertakenTarget -= 1;
            }
            else
            {
                m_distanceMarker = 0;
            }
        }
    }
    
    /* 
     * Retrieving info of the next kick-off target.
     */
    
    private void OnFinishLoadingTargetAvatar(GameObject _target, Texture _avatarTexture)
    {
        Debug.Log("Finished loading player avatar: " + _avatarTexture.GetNativeTextureID());
        // m_targetAvatar keeps only the newest avatar for display, while the queue keeps every
        // loaded avatar for ball placement.
        m_targetAvatar = _avatarTexture;
        m_targetPictures.Enqueue(_avatarTexture);
        
        if (null != onFriendAvatarChange)
        {
            onFriendAvatarChange(_avatarTexture);
        }
    }
    
    /// <summary>
    /// Example: rank 5 becomes 4 with target m_players[3]; if the previous target scored 1000 and
    /// the new one 1050, the new target's score is raised to 1100. A rank of 0 is returned
    /// unchanged and leaves the target as it is.
    /// </summary>
    private int UpdatePlayerRank(int _prevRank)
    {
        int _playerRank = 0;
        if (_prevRank > 0)
        {
            _playerRank = _prevRank - 1;
            PlayerInfo _prevTarget = m_playerTargetInfo;
            m_playerTargetInfo = GetNextPlayerTarget(_playerRank);
            if (null != _prevTarget && null != m_playerTargetInfo && m_playerTargetInfo.Score - _prevTarget.Score < MIN_SCORE_DIFF)
            {
                m_playerTargetInfo.Score = _prevTarget.Score + MIN_SCORE_DIFF;
            }
            
            if (null != onPlayerRankUpdated)
            {
                onPlayerRankUpdated(_playerRank, _prevTarget, m_playerTargetInfo);
            }
        }
        
        return _playerRank;
    }
    
    /// <summary>
    /// Find the info of the next target based on the player's ranking.
    /// </summary>
    /// <param name="_rank">The ranking of the player.</param>
    /// <returns>A PlayerInfo object containing information about the next target.</returns>
    public PlayerInfo GetNextPlayerTarget(int _rank)
    {
        PlayerInfo _nextTarget = null;
        if (null != m_players
            && m_players.Count > 0)
        {
            // Rank r maps to list index r - 1, so rank 0 or a rank past the list gives null.
            int _targetSlot = _rank - 1;
            if (m_players.Count > _targetSlot && _targetSlot >= 0)
            {
                _nextTarget = m_players[_targetSlot].Clone();
            }
        }
        
        Debug.Log("Next kick-off target: " + _nextTarget);
        return _nextTarget;
    }
    
    /// <summary>
    /// Init the player's ranking.
    /// </summary>
    void InitPlayerRank()
    {
        m_players = m_socialManager.LeaderboardList;
        // Without a leaderboard, the only target is the player's own saved high score.
        if (null == m_players)
        {
            // Add the player himself to the list.
            PlayerInfo _player = new PlayerInfo();
            _player.Name = PlayerPersistantData.instance.data.name;
            _player.Score = PlayerPersistantData.instance.data.highScore;
            
            m_players = new List<PlayerInfo>();
            m_players.Add(_player);
        }
        
        // init the ranking.
        m_playerRank = m_players.Count + 1;
        // Starts at the bottom of the list and moves up past entries with a score of 0 or less.
        // Example: scores [500, 200, 0] give rank 2 with the 200 entry as target.
        do
        {
            m_playerRank--;
            if (m_playerRank <= 0)
            {
                m_playerRank = 0;
                break;
            }
            
            m_playerTargetInfo = GetNextPlayerTarget(m_playerRank);
        }
        while (null != m_playerTargetInfo && 0 >= m_playerTargetInfo.Score);
        
        if (null == m_playerTargetInfo)
        {
            Debug.LogWarning("m_playerTargetInfo is null.");
            return;
        }
        
        if (null != onPlayerRankUpdated)
        {
            onPlayerRankUpdated(m_playerRank, null, m_playerTargetInfo);
        }
        
        // clear the texture queue and load the player texture.
        m_targetPictures.Clear();
        // The queue starts with the first target's avatar, so if loads finish in order, the oldest
        // queued avatar belongs to the earliest target overtaken but not yet rewarded.
        LoadPlayerProfilePicture(m_playerTargetInfo);
        Debug.LogWarning("Player Rank: " + m_playerRank + ", Next Target: " + m_playerTargetInfo.Name);
    }
    
    public void LoadPlayerProfilePicture(PlayerInfo _targetInfo)
    {
        Debug.Log("Loading player avatar: " + _targetInfo);
        if (null != _targetInfo)
        {
            // The texture arrives through OnFinishLoadingTargetAvatar, which queues it and raises
            // onFriendAvatarChange.
            SocialManager.instance.LoadPlayerPicture(gameObject, _targetInfo, OnFinishLoadingTargetAvatar);
        }
    }
    
    /* Overrided Methods */
    
    protected override void Update()
    {
        base.Update();
        
        // m_playerRank stays 0 until InitPlayerRank runs after m_playerScore is set, so this check
        // never reads a missing score.
        if (0 != m_playerRank
            && null != m_playerTargetInfo
            && m_playerScore.currentScore > m_playerTargetInfo.Score)
        {
            m_playerRank = UpdatePlayerRank(m_playerRank);
            // Once the top is passed the target becomes null, and this call loads nothing.
            LoadPlayerProfilePicture(m_playerTargetInfo);
            // At most one rank is gained per frame, and each adds one pending target ball.
            numOvertakenTarget += 1;
        }
    }
}
