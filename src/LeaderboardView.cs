/*
 * Builds a scrollable leaderboard with two tabs: friends (from Facebook through SocialManager) and
 * global (top leaders plus the rows around the player). Start draws any saved global data, then
 * picks the friends tab if Facebook is connected and the global tab if not. SocialManager and
 * Messenger callbacks refill m_friends, m_leaders and m_neighbors, and each redraws only when its
 * own tab is active. The friends list slots the local player in by score and, when the new high
 * score beats the last one, animates the player's row overtaking friends. The global list is built
 * one row per frame in a coroutine, and switching tabs stops every coroutine and resets the flags
 * that guard them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvaVio;

public class LeaderboardView : MonoBehaviour
{
    private const string EXPIRE_TIME_LOCALIZE_KEY = "LABEL_SCORE_EXPIRE";

    /// <summary>
    /// Selected tab sprite gets depth 2 and the other gets 0, so the active tab draws on top.
    /// </summary>
    [SerializeField] private UISprite m_friendTab;   
    [SerializeField] private UISprite m_globalTab;
    /// <summary>
    /// The active tab's button is disabled; CurrentTab reads that state back to decide which tab is
    /// showing.
    /// </summary>
    [SerializeField] private UIButton m_friendTabButton;
    [SerializeField] private UIButton m_globalTabButton;
    [SerializeField] private LeaderboardItem m_itemPrefab;
    /// <summary>
    /// Grid that holds the rows. Child order equals row index, and cellHeight drives scroll
    /// targets, the overtake shift and the connect panel's position.
    /// </summary>
    [SerializeField] private UIGrid m_itemRoot;
    [SerializeField] private UIScrollView m_scrollViewPanel;
    /// <summary>
    /// Connect panel sits below the last friend row and is destroyed once Facebook is connected.
    /// </summary>
    [SerializeField] private UIWidget m_connectPanel;
    [SerializeField] private UIButton m_connectButton;
    [SerializeField] private UIButton m_gameCenterButton;
    [SerializeField] private UILabel m_offlineMessage;
    [SerializeField] private Transform m_separatorPrefab;
    [SerializeField] private GameObject m_loadingIndicator;

    /// <summary>
    /// Set when the Game Center button starts a login, so the native leaderboard UI opens once that
    /// login succeeds.
    /// </summary>
    private bool m_autoShowLeaderboardUI = false;
    /// <summary>
    /// While true, ShowFriendsLeaderboard leaves the rows alone so the overtake animation can move
    /// them.
    /// </summary>
    private bool m_playingOvertakeAnimation = false;
    /// <summary>
    /// True once a global query has been issued. OnHighscoreUpdated clears it so the next global
    /// tab visit queries again.
    /// </summary>
    private bool m_globalLeaderboardInitialized = false;

    private SocialManager m_socialManager = null;
    private PlayerPersistantData m_playerSavedData = null;

    /// <summary>
    /// The view's own copies of callback data; each callback clears and refills its list rather
    /// than keeping the caller's list.
    /// </summary>
    private List<PlayerInfo> m_friends = new List<PlayerInfo>();
    private List<PlayerInfo> m_leaders = new List<PlayerInfo>();
    private List<PlayerInfo> m_neighbors = new List<PlayerInfo>();

    /// <summary>
    /// Captured in Awake. Each rebuild restores it, and AutoScroll measures its targets from it.
    /// </summary>
    private Vector3 m_scrollViewDefaultPos = Vector3.zero;
	/// <summary>
	/// Guards ShowGlobalLeaderboard against a second run while one is building rows; cleared at its
	/// end or by a tab switch.
	/// </summary>
	private bool m_loadingView = false;

    /// <summary>
    /// Orders by descending score. Equal scores compare as 0, so List.Sort, which is unstable,
    /// leaves their order unspecified.
    /// </summary>
    private class PlayerComparer : IComparer<PlayerInfo>
    {
        public int Compare(PlayerInfo p1, PlayerInfo p2)
        {
            if (p1.Score > p2.Score) { return -1; }
            if (p1.Score < p2.Score) { return 1; }
            return 0;
        }
    }
    static private PlayerComparer s_playerComparer = new PlayerComparer();

    /// <summary>
    /// Returns whichever tab button is disabled, preferring the friends tab if both are disabled.
    /// It returns null if neither is disabled, and then neither data callback redraws.
    /// </summary>
    public UIButton CurrentTab
    {
        get
        {
            UIButton button = null;
            if ((null != m_friendTabButton) && (!m_friendTabButton.isEnabled))
            {
                button = m_friendTabButton;
            }
            else if ((null != m_globalTabButton) && (!m_globalTabButton.isEnabled))
            {
                button = m_globalTabButton;
            }
            return button;
        }
    }

    /// <summary>
    /// Fetched on first use; if the singleton is still null, the next access tries again.
    /// </summary>
    SocialManager socialManager
    {
        get
        {
            if (null == m_socialManager) { m_socialManager = SocialManager.instance; }
            return m_socialManager;
        }
    }

    PlayerPersistantData playerSavedData
    {
        get
        {
            if (null == m_playerSavedData) { m_playerSavedData = PlayerPersistantData.instance; }
            return m_playerSavedData;
        }
    }

    /// <summary>
    /// Records the scroll view position before any AutoScroll moves it.
    /// </summary>
    void Awake()
    {
        if (null != m_gameCenterButton) { m_gameCenterButton.gameObject.SetActive(false); }
        if (null != m_scrollViewPanel) { m_scrollViewDefaultPos = m_scrollViewPanel.transform.localPosition; }
    }

	void Start ()
    {
        if (null == socialManager || null == playerSavedData) { return; }

        // The query and any saved socialData are both required. OnLeaderboardCallback is handed to
        // the query and also called directly with the saved lists.
        m_globalLeaderboardInitialized = socialManager.GetGlobalLeaderboard(OnLeaderboardCallback) &&
                                         (null != playerSavedData.socialData);

        if (m_globalLeaderboardInitialized)
        {
            // No tab has been chosen by this script yet, so this mostly fills m_leaders and
            // m_neighbors for the tab selection below to draw.
            OnLeaderboardCallback(playerSavedData.socialData.leaders, playerSavedData.socialData.neighbors);
        }

        if (socialManager.IsConnectedToFB())
        {
            OnConnectedToFB(true);
            OnFriendTabSelected(); //Automatic set tab to friend tab if we connected to facebook.
        }
        else
        {
            // Passing null empties m_friends, so a later friends view shows only the player.
            OnFriendsCallback(null);
            OnGlobalTabSelected();                   //Or force to show global leaderboard

            // Auto-login is tried only for a user who authorized Facebook before and only when the
            // connectivity check returns 1.
            if (socialManager.HasAuthorizedFB())
            {
                int internetStatus = SystemUtils.CheckInternetConnectivityStatus("http://google.com");
                Debug.Log("Trying to auto login facebook. Check internet conectivity status = " + internetStatus);
                if (internetStatus == 1)
                {
                    OnFBConnectButton();
                }
            }
        }
        
        socialManager.TryUploadPlayerInfo();

        Debug.Log("Open LeaderboardView. Querying global leaderboard? " + m_globalLeaderboardInitialized);
	}

    /// <summary>
    /// The null check on this works because Unity's == reports destroyed objects as null. If either
    /// list is null, the previous lists are kept unchanged.
    /// </summary>
    void OnLeaderboardCallback(List<PlayerInfo> leaders, List<PlayerInfo> neighbors)
    {
        if (null == this) { return; } //Accessing deleted object

        if ((null == leaders) || (null == neighbors))
        {
            Debug.LogError("Results are null.");
            return;
        }

        m_leaders.Clear();
        m_neighbors.Clear();

        m_leaders.AddRange(leaders);
        m_neighbors.AddRange(neighbors);

        Debug.LogWarning("Leaders: " + m_leaders.Count);
        Debug.LogWarning("Neighbors: " + m_neighbors.Count);

        //Only show global tab if is current tab
        if (CurrentTab == m_globalTabButton)
        {
            StartCoroutine(ShowGlobalLeaderboard());
        }
    }

    /// <summary>
    /// Paired with OnDisable so a disabled view receives no Messenger events.
    /// </summary>
    void OnEnable()
    {
        Messenger.Register("highscore_updated", OnHighscoreUpdated);
        Messenger.Register("user_created", OnUserCreated);
    }

    void OnDisable()
    {
        Messenger.Unregister("highscore_updated", OnHighscoreUpdated);
        Messenger.Unregister("user_created", OnUserCreated);
        Debug.Log("Clear Callbacks!");

        if (null != socialManager)
        {
            socialManager.ClearCallbacks();
            socialManager.ClearGameCenterCallbacks();
        }
    }

    /// <summary>
    /// Issues the global query only if none has been started yet.
    /// </summary>
    void OnUserCreated()
    {
        Debug.Log("OnUserCreated. Global leaderboard initialized: " + m_globalLeaderboardInitialized);
        //try to query again only if we haven't already done so...
        if (!m_globalLeaderboardInitialized)
        {
            m_globalLeaderboardInitialized = socialManager.GetGlobalLeaderboard(OnLeaderboardCallback);
            Debug.Log("OnUserCreated. Query Global leaderboard: " + m_globalLeaderboardInitialized);
        }
    }

    /// <summary>
    /// Marks the friends tab active by depth and by disabling its button, then rebuilds the friends
    /// rows from m_friends.
    /// </summary>
    public void OnFriendTabSelected()
    {
        if ((null != m_friendTab) && (null != m_globalTab))
        {
            m_friendTab.depth = 2;
            m_globalTab.depth = 0;

            if (null != m_friendTabButton) { m_friendTabButton.isEnabled = false; }
            if (null != m_globalTabButton) { m_globalTabButton.isEnabled = true; }

            m_playingOvertakeAnimation = false;
            // Stopping the coroutines cuts off any half-built list, scroll or overtake. Their own
            // flag resets never run, so both flags are cleared here. Otherwise only an overtake
            // that runs to its end clears m_playingOvertakeAnimation.
            StopAllCoroutines();

            m_loadingView = false;

            ShowFriendsLeaderboard();
        }
    }

	/// <summary>
	/// Re-queries when no query has been made or no leaders are stored. Then it draws whatever
	/// m_leaders holds now; the query's callback redraws later if this tab is still active.
	/// </summary>
	public void OnGlobalTabSelected()
	{
        if ((null != m_friendTab) && (null != m_globalTab))
        {
            m_friendTab.depth = 0;
            m_globalTab.depth = 2;

            if (null != m_friendTabButton) { m_friendTabButton.isEnabled = true; }
            if (null != m_globalTabButton) { m_globalTabButton.isEnabled = false; }
          
            m_playingOvertakeAnimation = false;
            StopAllCoroutines();

            m_loadingView = false;

            Debug.Log("Open Global tab. Re-Querying global leaderboard? " + (!m_globalLeaderboardInitialized));
            //if we have not initialized the leaderboard, try to query...
            if ((!m_globalLeaderboardInitialized)||(m_leaders.Count == 0))
            {
                m_globalLeaderboardInitialized = socialManager.GetGlobalLeaderboard(OnLeaderboardCallback);
            }

			// loading icon start
			if (null != m_loadingIndicator)
			{
				m_loadingIndicator.gameObject.SetActive (true);

				// The loading animation plays forward here; ShowGlobalLeaderboard plays it
				// backward to hide it once leaders exist.
				AnimationState state = m_loadingIndicator.animation ["show_loading"];
				if (null != state)
				{
					state.speed = 1.0f;
					m_loadingIndicator.animation.Play("show_loading");
				}
			}

            StartCoroutine(ShowGlobalLeaderboard());


        }
    }

    /// <summary>
    /// Goes through OnFriendsCallback, so the saved friends are copied in and redrawn only if the
    /// friends tab is active.
    /// </summary>
    void OnHighscoreUpdated()
    {
        //Update friend list score
        if (null != playerSavedData)
        {
            OnFriendsCallback(playerSavedData.socialData.friends);
        }

        m_globalLeaderboardInitialized = false; //Force query global score again next time.
    }

    #region Friends Leaderboard

    /// <summary>
    /// Reports the player's row for the last and the current high score against saved friends, with
    /// null entries removed from a copy. It returns true only when the current score ranks strictly
    /// higher; prev and curr stay 0 when there are no friends.
    /// </summary>
    bool CheckMyRank(out int prev, out int curr)
    {
        prev = 0;
        curr = 0;

        if (null == playerSavedData)
        {
            Debug.LogError("PlayerPersistantData is missing.");
            return false;
        }

        if (null == playerSavedData.socialData.friends)
        {
            return false;
        }

        List<PlayerInfo> friends = new List<PlayerInfo>(playerSavedData.socialData.friends);
        for (int i = friends.Count - 1; i >= 0; --i)
        {
            if (null == friends[i])
            {
                friends.RemoveAt(i);
            }
        }

        if ((null == friends) || (friends.Count == 0))
        {
            return false;
        }

        // A fresh PlayerInfo serves only as the search key for both lookups.
        PlayerInfo me = new PlayerInfo();
        me.Score = playerSavedData.data.lastHighScore;
        // LowerBound gives the row a score would take, ahead of any friend with an equal score. This
        // relies on socialData.friends already being in descending score order. Example: friends at
        // 900, 500, 100 with lastHighScore 300 gives 2, and highScore 700 gives 1, so curr < prev
        // reports an overtake.
        int prevIndex = friends.LowerBound(me, s_playerComparer);

        me.Score = playerSavedData.data.highScore;
        int currIndex = friends.LowerBound(me, s_playerComparer);

        prev = prevIndex;
        curr = currIndex;

        if (currIndex < prevIndex) //Overtake
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scrolls to the old row, springs the player's row to the target row's position, scrolls
    /// there, then moves every row from currIndex up to prevIndex - 1 down one cellHeight. Example:
    /// prev 2, curr 1 moves the player to row 1's spot and row 1 down into row 2.
    /// </summary>
    IEnumerator PlayOvertakeAnimation(int prevIndex, int currIndex)
    {
        yield return StartCoroutine(AutoScroll(prevIndex, 10.0f));

        yield return new WaitForSeconds(1.0f);

        // The view or grid can be destroyed during the waits above, so both are checked before
        // touching rows.
        if (null == this || null == m_itemRoot) { yield break; }

        // The array is taken once, so the shift loop below uses the rows as they were before
        // moving.
        Transform[] items = m_itemRoot.children;

        // Stops if either index has no row.
        if (items.Length <= prevIndex || items.Length <= currIndex) { yield break; }

        Transform player = items[prevIndex];
        Transform target = items[currIndex];
        if (null == player || null == target) { yield break; }
        //Do overtake
        SpringPosition.Begin(player.gameObject, target.localPosition, 5.0f);

        yield return StartCoroutine(AutoScroll(currIndex, 5.0f));

        if (null == this || null == m_itemRoot) { yield break; }
        
        for (int i = currIndex; i <= prevIndex; ++i)
        {
            Transform t = items[i];
            if (null == t || (i == prevIndex)) { continue; }

            SpringPanel.Begin(t.gameObject, t.localPosition + Vector3.down * m_itemRoot.cellHeight, 10.0f);
        }

        yield return new WaitForSeconds(1.0f);

        m_playingOvertakeAnimation = false;
    }

    /// <summary>
    /// After Destroy, Unity's null check on m_connectPanel turns false, so later panel steps are
    /// skipped.
    /// </summary>
    void CheckSNSPanel()
    {
        if ((null != m_connectPanel) && (socialManager.IsConnectedToFB()))
        {
            Destroy(m_connectPanel.gameObject);
        }
    }

    /// <summary>
    /// On success the connect button stays disabled. OnFriendsCallback is handed to
    /// FetchFriendsInfo, and when that returns true the saved friends are drawn at once. On failure
    /// the button is re-enabled.
    /// </summary>
    void OnConnectedToFB(bool success)
    {
        if (null == socialManager || null == playerSavedData) { return; }

        if (success)
        {
            m_connectButton.isEnabled = false;
            CheckSNSPanel();
            //This is a special case since it's possible we have already stored friend data when testing
            //in Unity Editor and connecting automatically.
            if (socialManager.FetchFriendsInfo(OnFriendsCallback, false))
            {
                OnFriendsCallback(playerSavedData.socialData.friends);
            }
        }
        else
        {
            Debug.Log("Failed to connect to Facebook.");
            if (null != m_connectButton) { m_connectButton.isEnabled = true; }
        }
    }

    /// <summary>
    /// The button is disabled before connecting; OnConnectedToFB re-enables it only on failure.
    /// </summary>
    public void OnFBConnectButton()
    {
        if (null == socialManager) { return; }

        if (null != m_connectButton) { m_connectButton.isEnabled = false; } //Disable first, re-enable when needed.
        if (socialManager.IsConnectedToFB())
        {
            Debug.Log("We are already connected!");
            OnConnectedToFB(true);
            return;
        }

        socialManager.ConnectFB(OnConnectedToFB, OnFBProfileUpdated);
    }

    /// <summary>
    /// Uploads the player info again once the Facebook profile has arrived.
    /// </summary>
    void OnFBProfileUpdated()
    {
        if (null == this) { return; } //Accessing deleted object

        if (null == socialManager)
        {
            Debug.LogError("SocialManager is missing.");
            return;
        }

        socialManager.TryUploadPlayerInfo();
    }

    /// <summary>
    /// Opens the native leaderboard UI only when a button press requested it, then clears the
    /// request so later logins do not reopen it.
    /// </summary>
    void OnGameCenterLoggedIn()
    {
        if (m_autoShowLeaderboardUI)
        {
            Social.ShowLeaderboardUI();
        }
        m_autoShowLeaderboardUI = false;

        CheckSNSPanel();
    }

    /// <summary>
    /// An authenticated user sees the native UI at once. Otherwise the user logs in first and the
    /// UI opens from OnGameCenterLoggedIn. The button is re-enabled whether the login succeeds or
    /// fails.
    /// </summary>
    public void OnGameCenterButton()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            if (null != m_gameCenterButton) { m_gameCenterButton.isEnabled = false; } //Disable first, re-enable when needed.
            m_autoShowLeaderboardUI = true;
            Debug.Log("Logging in to Game Center from Options screen.");
            // Authenticate and register a ProcessAuthentication callback
            // This call needs to be made before we can proceed to other calls in the Social API
            Social.localUser.Authenticate((success) =>
            {
                if (success)
                {
                    Debug.Log("Authentication successful");
                    string userInfo = "Username: " + Social.localUser.userName +
                        "\nUser ID: " + Social.localUser.id +
                        "\nIsUnderage: " + Social.localUser.underage;
                    Debug.Log(userInfo);
                    OnGameCenterLoggedIn();
                }
                else
                {
                    Debug.Log("Authentication failed");
                }
                if (null != m_gameCenterButton) { m_gameCenterButton.isEnabled = true; } //Re-enable after callback is done.
            });
        }
    }

    /// <summary>
    /// Empties the grid before each rebuild; skipped if the view or grid is already destroyed.
    /// </summary>
    void ClearAllItemWidgets()
    {
        if (null == this) { return; } //Accessing deleted object

        if (null == m_itemRoot)
        {
            return;
        }
        m_itemRoot.RemoveAllChildren(true);
    }

    /// <summary>
    /// A null or empty list leaves m_friends empty, so the friends view then holds only the
    /// player's own row.
    /// </summary>
    void OnFriendsCallback(List<PlayerInfo> friends)
    {
        if (null == this) { return; } //Accessing deleted object

        m_friends.Clear();
        if ((null != friends) && (0 < friends.Count))
        {
            m_friends.AddRange(friends);
        }

        //Only show friends leaderboard if is current tab
        if (CurrentTab == m_friendTabButton)
        {
            ShowFriendsLeaderboard();
        }
    }

    /// <summary>
    /// Rebuilds the friends rows: sorted friends with the player inserted at their rank. It then
    /// either plays an overtake or scrolls to the player's row. Returns early while an overtake is
    /// playing or when a needed component is missing.
    /// </summary>
    void ShowFriendsLeaderboard()
    {
        if (m_playingOvertakeAnimation) { return; }

        if ((null == socialManager) || (null == playerSavedData))
        {
            Debug.LogError("SocialManager or PlayerPersistantData is missing.");
            return;
        }

        #region check component validity
        if ((null == m_itemPrefab) || (null == m_itemRoot))
        {
            Debug.LogError("Item prefab or item root has not been assigned.");
            return;
        }

        if ((null == m_scrollViewPanel) || (null == m_scrollViewPanel.panel))
        {
            Debug.LogError("Scroll view has not been assigned.");
            return;
        }
        #endregion

        //Initialize
        if (null != m_offlineMessage) { m_offlineMessage.gameObject.SetActive(false); }
        m_scrollViewPanel.transform.localPosition = m_scrollViewDefaultPos;

        ClearAllItemWidgets();

        List<PlayerInfo> rankedPlayers = new List<PlayerInfo>();
        rankedPlayers.AddRange(m_friends);
        rankedPlayers.Sort(s_playerComparer);

        PlayerInfo myPlayer = new PlayerInfo(socialManager.CachedPlayer);
        // Searches m_friends, which is expected to arrive in descending score order. A miss gives
        // ~insertPoint, undone below. Example: friends 900, 500, 100 and a player at 700 give ~1,
        // so myIndex is 1 and the player shows second. An equal score returns that friend's index,
        // so the player goes ahead of them.
        int myIndex = m_friends.BinarySearch(myPlayer, s_playerComparer);
        if (myIndex < 0)
        {
            myIndex = ~myIndex;
        }

        // The player is a new PlayerInfo copy, so ReferenceEquals below finds exactly this row.
        rankedPlayers.Insert(myIndex, myPlayer);

		Debug.Log("Inserted player at index = " + myIndex);

        m_scrollViewPanel.panel.UpdateAnchors();

        if (null != m_connectPanel) { m_connectPanel.gameObject.SetActive(false); }
        
        //Fill the list.
		int count = rankedPlayers.Count;
        for (int i = 0; i < count; ++i)
        {
            LeaderboardItem item = Instantiate(m_itemPrefab) as LeaderboardItem;
            item.scrollRoot = m_scrollViewPanel.panel;
            //Initialize all data except texture
            item.Index = i;
            item.Name = rankedPlayers[i].Name;
            item.Score = rankedPlayers[i].Score;
            item.gameObject.name = "Item " + i;

            m_itemRoot.AddChild(item.transform);
            item.transform.localScale = Vector3.one;

            if (ReferenceEquals(myPlayer, rankedPlayers[i])) //Compare reference only. Do not use == since it compares the parse objectId
            {
                item.IsPlayer = true;
            }

            socialManager.LoadPlayerPicture(item.gameObject, rankedPlayers[i], OnPictureLoaded);
        }


        int prevIndex = 0;
        int currIndex = 0;
        // The rows are built at the new rank, so the player's row is moved back to its old rank
        // for the animation to carry up. Example: friends 900, 500, 100, last 300, high 700:
        // myIndex 1 and prevRankIndex 2, so the player's row moves from slot 1 to slot 2.
        bool overtake = CheckMyRank(out prevIndex, out currIndex);
        if (overtake)
        {
            myPlayer.Score = playerSavedData.data.lastHighScore;
            int prevRankIndex = m_friends.LowerBound(myPlayer, s_playerComparer);

            Transform playerTrans = m_itemRoot.RemoveChildAt(myIndex);
            m_itemRoot.InsertChildAt(prevRankIndex, playerTrans);

            m_playingOvertakeAnimation = true;
            // Raising lastHighScore to highScore makes the overtake play only once per new high
            // score.
            playerSavedData.data.lastHighScore = playerSavedData.data.highScore;
            StartCoroutine(PlayOvertakeAnimation(prevIndex, currIndex));
        }
        else
        {
            StartCoroutine(AutoScroll(myIndex));
        }

        if (null != m_connectPanel)
        {
            // Places the panel just below the last row. Example: 4 rows of cellHeight 100 and a
            // panel 80 high give y = -400 - 40 = -440.
            float connectPanelY = -rankedPlayers.Count * m_itemRoot.cellHeight - m_connectPanel.height * 0.5f;
            m_connectPanel.transform.SetLocalY(connectPanelY);
            m_connectPanel.gameObject.SetActive(true);
        }

        m_itemRoot.Reposition();
    }
    #endregion

    #region Global Leaderboard
    /// <summary>
    /// Builds leader rows one per frame, then, if the player has a rank, a separator and the
    /// neighbor rows with the player slotted in. It ends by scrolling to the top.
    /// </summary>
    IEnumerator ShowGlobalLeaderboard()
    {
		if (m_loadingView) { yield break; }

        #region check component validity
		if ((null == m_itemPrefab) || (null == m_itemRoot))
		{
			Debug.LogError("Item prefab or item root has not been assigned.");
			yield break;
		}

		if ((null == m_scrollViewPanel) || (null == m_scrollViewPanel.panel))
		{
			Debug.LogError("Scroll view has not been assigned.");
			yield break;
		}

		if ((null == socialManager) || (null == playerSavedData))
		{
			Debug.LogError("SocialManager or PlayerPersistantData is missing.");
			yield break;
		}
        #endregion

        m_loadingView = true;

        m_scrollViewPanel.transform.localPosition = m_scrollViewDefaultPos;

        ClearAllItemWidgets();

        if (null != m_connectPanel) { m_connectPanel.gameObject.SetActive(false); }

        m_scrollViewPanel.panel.UpdateAnchors();

		yield return null;

		int count = m_leaders.Count;
        
        Debug.Log("Leader count: " + count);

		// With no leaders the offline message shows and the loading indicator is left running.
		bool showOfflineMessage = (0 >= count);
        if (null != m_offlineMessage) { m_offlineMessage.gameObject.SetActive(showOfflineMessage); }

		//stop loading icon
		if(count > 0 && null != m_loadingIndicator)
		{
			// Speed -1 starting from normalizedTime 1 plays the show animation from its end back
			// to its start; the indicator is hidden after that animation's length.
			AnimationState state = m_loadingIndicator.animation ["show_loading"];
			if (null != state)
			{
				state.speed = -1.0f;
				state.normalizedTime = 1.0f;

				m_loadingIndicator.animation.Play("show_loading");
				StartCoroutine (HideLoadingIndicator (state.length));
			}
		}

        PlayerInfo myPlayer = new PlayerInfo(socialManager.CachedPlayer);

		for (int i = 0; i < count; ++i)
        {
            LeaderboardItem item = Instantiate(m_itemPrefab) as LeaderboardItem;
            item.scrollRoot = m_scrollViewPanel.panel;
            //Initialize all data except texture
            item.Index = i;
            item.Name = m_leaders[i].Name;
            item.Score = m_leaders[i].Score;
            m_itemRoot.AddChild(item.transform);
            item.transform.localScale = Vector3.one;

            // Leader rows are other objects, so the player is matched by id rather than by
            // reference.
            if (myPlayer.HasSameId(m_leaders[i]))
            {
                item.IsPlayer = true;
            }

            socialManager.LoadPlayerPicture(item.gameObject, m_leaders[i], OnPictureLoaded);

			yield return null;
		}

        // Rank is 1-based, while item.Index is 0-based. Example: Rank 57 with 3 neighbors scoring
        // above the player gives index 3 and neighborIndex 53, so the rows are numbered from 53
        // and the player's row gets 56.
        if (myPlayer.Rank > 0) //Show neighbor
        {
            if (m_neighbors.Count > 0) //Add separator
            {
                Transform separator = Instantiate(m_separatorPrefab) as Transform;
                AutoResizeWidget widget = separator.GetComponent<AutoResizeWidget>();
                widget.UpdateAnchor(m_scrollViewPanel.panel, 0);
                m_itemRoot.Skip(separator);
            }

            List<PlayerInfo> neighbors = new List<PlayerInfo>();
            neighbors.AddRange(m_neighbors);

            int index = neighbors.LowerBound(myPlayer, s_playerComparer);
            int neighborIndex = myPlayer.Rank - index - 1;

            Debug.Log("Inserting player into neighbor index = " + index);

            //Assume place player into neighbor list to avoid duplication.
            if (neighborIndex >= 0)
            {
                neighbors.Insert(index, myPlayer);
                count = neighbors.Count;
                Debug.Log(string.Format("index={0}, myPlayer.Rank={1}, neighborIndex={2}", index, myPlayer.Rank, neighborIndex));

			     for (int i = 0; i < count; ++i)
			     {
					LeaderboardItem item = Instantiate(m_itemPrefab) as LeaderboardItem;
                    item.scrollRoot = m_scrollViewPanel.panel;
                    //Initialize all data except texture
                    item.Index = i + neighborIndex;
                    item.Name = neighbors[i].Name;
                    item.Score = neighbors[i].Score;
                    m_itemRoot.AddChild(item.transform);
                    item.transform.localScale = Vector3.one;

                    if (ReferenceEquals(myPlayer, neighbors[i])) //Compare reference only. Do not use == since it compares the parse objectId
                    {
                        item.IsPlayer = true;
                        // The player's own neighbor row is flagged hidden when the player opted
                        // out of the global board.
                        item.IsHidden = myPlayer.HideFromGlobal;
                    }

                    socialManager.LoadPlayerPicture(item.gameObject, neighbors[i], OnPictureLoaded);

				    yield return null;
			    }
            }
        }
       

        // The global view always returns to the top after building.
        yield return StartCoroutine(AutoScroll(0));

		m_loadingView = false;
    }

    /// <summary>
    /// Disables dragging so the user cannot fight the spring, and waits one frame for the clip and
    /// grid to settle. Dragging is re-enabled after 10 / speed * 0.5 seconds: 0.5 s at speed 10 and
    /// 1 s at speed 5.
    /// </summary>
    IEnumerator AutoScroll(int cellIndex, float speed = 10.0f)
    {
        m_scrollViewPanel.enabled = false;
        yield return null;
        float clipHeight = m_scrollViewPanel.panel.baseClipRegion.w;

        int numItemPerPage = Mathf.RoundToInt(clipHeight / m_itemRoot.cellHeight);

        // This centres the target cell in the clip region. Example: clip 500 and cellHeight 100
        // give 5 rows per page, and cellIndex 7 scrolls to row 5 so that 7 sits in the middle. The
        // clamp keeps the last page from scrolling past the final row, and a list shorter than a
        // page at the top.
        int scrollIndex = cellIndex - (numItemPerPage - 1) / 2;
        scrollIndex = Mathf.Clamp(scrollIndex, 0, Mathf.Max(0, m_itemRoot.children.Length - numItemPerPage));

        Vector3 targetPos = Vector3.up * (m_itemRoot.cellHeight * scrollIndex) + m_scrollViewDefaultPos;


        SpringPanel.Begin(m_scrollViewPanel.panel.gameObject, targetPos, speed);

        yield return new WaitForSeconds(10.0f / speed * 0.5f);

        m_scrollViewPanel.enabled = true;
    }
	#endregion

	/// <summary>
	/// Waits for the reverse animation to finish before hiding the indicator.
	/// </summary>
	IEnumerator HideLoadingIndicator(float delay)
	{
		yield return new WaitForSeconds (delay);

		if (null != m_loadingIndicator)
		{
			m_loadingIndicator.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Pictures can arrive after their row was cleared or the view destroyed, so both are checked
    /// before the texture is set.
    /// </summary>
    void OnPictureLoaded(GameObject target, Texture texture)
    {
        if ((null == this) || (null == target)) { return; } //Accessing deleted object

        LeaderboardItem item = target.GetComponent<LeaderboardItem>();
        if (null != item)
        {
            item.pictureTexture = texture;
        }
    }
}
