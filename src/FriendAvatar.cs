/*
 * Shows how the player stands against the next friend to beat: that friend's avatar or a default
 * sprite, the live score gap, or a trophy once the player ranks first. Start hides every child,
 * waits for KickOffBonusManager, applies the current rank once and then follows its avatar and
 * rank events.
 */
using UnityEngine;
using System.Collections;

public class FriendAvatar : GamePlayUI 
{
	[SerializeField]
	private UISprite m_defaultAvatar;
	[SerializeField]
	private UITexture m_avatarTexture;
	[SerializeField]
	private UILabel m_friendScore;
	[SerializeField]
	private UISprite m_throphy;
	private KickOffBonusManager m_kickOffManager;
	
	private Texture avatarTexture
	{
		get
		{
			return (null != m_avatarTexture) ? m_avatarTexture.mainTexture : null;
		}
		
		set
		{
			if (null != m_avatarTexture)
			{
				m_avatarTexture.mainTexture = value;
			}
			
			// The texture object is shown only when a texture is set.
			m_avatarTexture.gameObject.SetActive(value != null);
		}
	}
	
	private IEnumerator Start()
	{
		// Hide everything before we grab the data.
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		
		if (null == m_avatarTexture)
		{
			yield break;
		}

		while (null == KickOffBonusManager.instance)
		{
			yield return null;
		}

		m_kickOffManager = KickOffBonusManager.instance;

		// Get the avatar
		OnPlayerRankUpdated(m_kickOffManager.playerRank, null, m_kickOffManager.nextTargetInfo);
		m_kickOffManager.onFriendAvatarChange += OnAvatarLoaded;
		m_kickOffManager.onPlayerRankUpdated += OnPlayerRankUpdated;
	}

	protected override void OnGameStateChange (GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{

	}
	
	private void UpdateAvatar(Texture _avatarTexture)
	{	
		avatarTexture = _avatarTexture;
		if (null != m_defaultAvatar)
		{
			// The default sprite and the texture are shown one at a time.
			m_defaultAvatar.gameObject.SetActive(null == _avatarTexture);
		}
	}

	private void OnPlayerRankUpdated(int _newPlayerRank, PlayerInfo _overTakenTarget, PlayerInfo _nextTarget)
	{
		// With no target, or a target score of 0, the whole avatar object is deactivated.
		if (null == _nextTarget || 0 == _nextTarget.Score)
		{
			Debug.LogWarning("KickOffBonusManager has not yet initialised or no high-score recorded. _nextTarget: " + _nextTarget);
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		// Rank 0 means the player has passed everyone, so a new rank of 0 shows the trophy and
		// hides the score.
		bool hasOvertakenEveryone = _newPlayerRank == 0;
		// Clearing the texture shows the default sprite until OnAvatarLoaded delivers a new one.
		UpdateAvatar(null);
		if (null == _nextTarget)
		{
			if (null != m_throphy)
			{
				m_throphy.gameObject.SetActive(false);
			}
			
			if (null != m_friendScore)
			{
				m_friendScore.gameObject.SetActive(false);
			}
		}
		else if (hasOvertakenEveryone)
		{
			if (null != m_throphy)
			{
				m_throphy.gameObject.SetActive(true);
			}
			
			if (null != m_friendScore)
			{
				m_friendScore.gameObject.SetActive(false);
			}

			if (null != m_defaultAvatar)
			{
				m_defaultAvatar.gameObject.SetActive(false);
			}
		}
		else
		{
			if (null != m_throphy)
			{
				m_throphy.gameObject.SetActive(false);
			}
				
			if (null != m_friendScore)
			{
				m_friendScore.gameObject.SetActive(true);
			}
		}
	}

	private void OnAvatarLoaded(Texture _texture)
	{
		UpdateAvatar(_texture);
	}

	private void Update()
	{
		if (null == m_kickOffManager)
		{
			return;
		}

		if (null != m_friendScore)
		{
			// The score gap is refreshed every frame rather than on rank events.
			m_friendScore.text = m_kickOffManager.targetScoreDiff.ToString();
		}
	}
}
