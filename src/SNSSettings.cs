/*
 * Keeps an options screen's social-network buttons in step with login state: each button's first
 * child sprite is shown when connected and hidden otherwise. Refresh runs on enable, on the
 * "gamecenter_login" messenger event, and after a successful Game Center or Facebook login
 * callback. A login button is disabled while its request is pending and re-enabled in that
 * request's callback. On disable the object unregisters from the messenger and asks SocialManager
 * to clear its callbacks.
 */
using UnityEngine;
using ZenvaVio;

public class SNSSettings : MonoBehaviour
{
	[SerializeField]
	private UIButton m_gameCenterButton = null;
	
	[SerializeField]
	private UIButton m_facebookButton = null;
	
	[SerializeField]
	private UIButton m_lineButton = null;
	
	[SerializeField]
	private UIButton m_wechatButton = null;
	
	private bool m_autoShowLeaderboardUI = false;
	
	void Awake()
	{
		if (null != m_gameCenterButton)
		{
			// 사라짐
			m_gameCenterButton.gameObject.SetActive(false);
		}
		
		if (null != m_gameCenterButton && null != PlayerPersistantData.instance)
		{
			// 이전에 Game Center 연동이 끊기면 게임센터 로그인 버튼을 표시하지 않는다.
			bool missedOutGCForever = PlayerPersistantData.instance.socialData.HasMissedOutGameCenterForever();
			if (missedOutGCForever)
			{
				m_gameCenterButton.gameObject.SetActive(false);
			}
		}
	}
	
	public void Refresh()
	{
		// Facebook 버튼
		bool connected = null != SocialManager.instance && SocialManager.instance.IsConnectedToFB();
		UpdateButtonState(m_facebookButton, connected);

		// Game Center 버튼
		connected = Social.localUser.authenticated;
		UpdateButtonState(m_gameCenterButton, connected);

		// Line 버튼
		UpdateButtonState(m_lineButton, false);
		
		// wechat 버튼
		UpdateButtonState(m_wechatButton, false);
	}
	
	private void UpdateButtonState(UIButton button, bool connected)
	{
		Debug.Log(string.Format("[SNSSetting] UpdateButtonState. button: {0}, connected: {1}",
					button, connected));
		
		if (null != button)
		{
			// The connection icon must be the button's first child.
			Transform iconTransform = button.transform.GetChild(0);
			if (null == iconTransform)
			{
				Debug.LogWarning(string.Format("[SNSSetting] UpdateButtonState. Child transform is null."));
				return;
			}
				
			// UISprite 컴포넌트의 활성 여부로 연결 정보 판단
			UISprite sprite = iconTransform.GetComponent<UISprite>();
			if (null == sprite)
			{
				Debug.LogWarning(string.Format("[SNSSetting] UpdateButtonState. Child transform doesn't have UISprite."));
				return;
			}

			// Only the icon sprite toggles; the button stays active and clickable in both states.
			sprite.enabled = connected;
		}
	}
	
	private void OnGameCenterLogin(bool success)
	{
		if (success)
		{
			Refresh();
		}
	}
	
	void OnEnable()
	{
		// Paired with Unregister in OnDisable. The immediate Refresh picks up any login changes
		// made while the screen was disabled.
		Messenger<bool>.Register("gamecenter_login", OnGameCenterLogin);
		Refresh();
	}
	
	void OnDisable()
	{
		Messenger<bool>.Unregister("gamecenter_login", OnGameCenterLogin);
		
		if (null == SocialManager.instance)
		{
			return;
		}
		
		SocialManager.instance.ClearCallbacks();
		
		SocialManager.instance.ClearGameCenterCallbacks();
	}
	
	/// <summary>
	/// On success it opens the leaderboard once if the button press asked for it, then resets that
	/// request. The button is re-enabled on success and on failure alike.
	/// </summary>
	private void OnGameCenterLoginCallback(bool result)
	{
		if (result)
		{
			if (m_autoShowLeaderboardUI)
			{
				Social.ShowLeaderboardUI();
			}
			
			m_autoShowLeaderboardUI = false;
								
			Refresh();
		}
		
		if (null != m_gameCenterButton)
		{
			m_gameCenterButton.isEnabled = true;
		}
	}
	
	/// <summary>
	/// An authenticated user goes straight to the leaderboard. Otherwise a login starts, and the
	/// leaderboard opens from OnGameCenterLoginCallback once it succeeds.
	/// </summary>
	public void OnGameCenterButtonPressed()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			// Disable the button until operation is done.
			if (null != m_gameCenterButton)
			{
				m_gameCenterButton.isEnabled = false;
			}
			
			m_autoShowLeaderboardUI = true;
			
			Debug.Log("Logging in to Game Center from Options screen.");
			SocialManager.instance.LoginGameCenter(OnGameCenterLoginCallback);
		}
	}

	public void OnLineButtonPressed()
	{
	}

	public void OnWechatButtonPressed()
	{
	}
	
	/// <summary>
	/// Toggles the connection. Logging out clears the icon at once without waiting for any
	/// callback, while logging in disables the button until OnConnectFBCallback runs.
	/// </summary>
	public void OnFacebookButtonPressed()
	{
		if (null == SocialManager.instance)
		{
			return;
		}
		
		bool connected = SocialManager.instance.IsConnectedToFB();
		
		if (connected)
		{
			Debug.Log("Logging out Facebook.");
			
			SocialManager.instance.DisconnectFB();
			
			UpdateButtonState(m_facebookButton, false);
		}
		else
		{
			// Disable the button until operation is done.
			if (null != m_facebookButton)
			{
				m_facebookButton.isEnabled = false;
			}
            
            Debug.Log("Logging in to Facebook");
			SocialManager.instance.ConnectFB(OnConnectFBCallback);
		}
	}
	
	private void OnConnectFBCallback(bool success)
	{
		// Activate the button
		if (null != m_facebookButton)
		{
			// Re-enabled before the result is checked, so a failed attempt still leaves the button
			// usable.
			m_facebookButton.isEnabled = true;
		}
		
		if (success)
		{
			Debug.Log("Connected to Facebook.");
			
			Refresh();
		}
		else
		{
			Debug.Log("Failed to connect to Facebook from Options screen.");
		}
	}

}
