/*
 * Shares a localized, randomly chosen message with the player's high score and a link, and pays a
 * currency reward for a successful friend share. Awake picks the message type from the loaded
 * scene, hides the Line and WeChat buttons when those apps are missing, and disables the UIPanel
 * so the window is not drawn. It then opens the share after the frame ends. Every share path
 * builds its text in GetShareMessage, which may mark a reward as pending, and finishes in
 * OnShareDone, which grants the reward, clears the mark and closes the hidden popup.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

public class ShareSNS : CustomBehaviour
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so renumbering these would change
    /// choices already saved in scenes and prefabs.
    /// </summary>
    private enum MessageType
    {
        SHARE_ME        = 0,
        SHARE_FRIEND    = 1,
    };

	/// <summary>
	/// The serialized choice is overwritten in Awake for the CharacterInfo and GamePlay scenes; any
	/// other scene keeps the inspector value.
	/// </summary>
	[SerializeField]
	private MessageType m_messageType = MessageType.SHARE_ME;
    
    [SerializeField]
    private Popup m_rewardPopupPrefab = null;
    
    [SerializeField]
    private UIButton m_facebookButton = null;
    
    [SerializeField]
    private UIButton m_lineButton = null;
    
    [SerializeField]
    private UIButton m_wechatButton = null;
    
    /// <summary>
    /// Each entry is a localization key whose text is used as a format string: {0} is the high
    /// score and {1} is the link.
    /// </summary>
    static string[] SHARE_ME_MSG_IDS = new string[]
    {
        "MSG_SNS_SHARE_ME",
		"MSG_SNS_SHARE_ME_2",
		"MSG_SNS_SHARE_ME_3",
		"MSG_SNS_SHARE_ME_4",
		"MSG_SNS_SHARE_ME_5"
    };

    static string[] SHARE_FRIEND_MSG_IDS = new string[]
    {
        "MSG_SNS_SHARE_FRIEND",
		"MSG_SNS_SHARE_FRIEND_2",
		"MSG_SNS_SHARE_FRIEND_3",
		"MSG_SNS_SHARE_FRIEND_4",
		"MSG_SNS_SHARE_FRIEND_5"
    };    
    
    private UIPanel m_panel = null;

    /// <summary>
    /// Fetched lazily and cached. Because UnityEngine.Object overloads ==, a destroyed panel
    /// compares equal to null, which triggers a fresh GetComponent.
    /// </summary>
    private UIPanel cachedPanel
    {
        get
        {
            if (null == m_panel)
            {
                m_panel = GetComponent<UIPanel>();
            }
            return m_panel;
        }
    }

    /// <summary>
    /// Drops the WechatManager subscription when this object is disabled, so the manager stops
    /// calling OnShareDone on it.
    /// </summary>
    void OnDisable()
    {
        if (null != WechatManager.instance)
        {
        	WechatManager.instance.OnShareCallback -= OnShareDone;
        }
    }
    
    void Awake()
	{
        // Application.loadedLevelName holds the name of the last loaded scene, so the scene
        // decides whether the friend or self message set is used.
        if (Application.loadedLevelName == "CharacterInfo")
        {
            m_messageType = MessageType.SHARE_FRIEND;
        }
        else if (Application.loadedLevelName == "GamePlay")
        {
            m_messageType = MessageType.SHARE_ME;
        }

        bool hasSNS = false;

		if (!SystemUtils.HasSNSOfType(SocialNetworkType.Line))
		{
		    // Line을 설치하지 않았으면 버튼을 숨김
			if (null != m_lineButton)
			{
				m_lineButton.gameObject.SetActive(false);
			}
		}
		else
		{
            hasSNS = true;
		}

		if (!SystemUtils.HasSNSOfType(SocialNetworkType.Wechat))
		{
		    // Wechat을 설치하지 않았으면 버튼을 숨김
			if (null != m_wechatButton)
			{
				m_wechatButton.gameObject.SetActive(false);
			}
		}
		else
		{
            hasSNS = true;
		}

        // 패널 숨기기
        UIPanel panel = cachedPanel;
        if (null == panel)
        {
            Debug.LogError("Panel component is missing.");
            return;
        }
        
        // Hides the window's widgets while the component and its coroutine keep running.
        // OnShareDone later checks this disabled state to decide whether it must close the popup
        // itself.
        panel.enabled = false;

		// 안드로이드는 네이티브 공유창을 바로 연다.
		StartCoroutine(OpenAndroidShare());
	}
	
	IEnumerator OpenAndroidShare()
	{
		// Defers the share until the current frame has finished, so Awake returns first and the
		// share opens after this object's first frame.
		yield return new WaitForEndOfFrame();

		string message = GetShareMessage();
		if (string.IsNullOrEmpty(message))
		{
			Debug.LogError("Message is empty.");
			yield break;
		}
		// OnShareDone receives the outcome, which means the reward and the popup closing are
		// handled there.
		SystemUtils.ShareAndroid(message, OnShareDone);
	}

    /// <summary>
    /// 객체가 보관하고 있는 메세지 ID를 기반으로 현지화된 메세지를 반환합니다.
    /// </summary>
    /// <returns>현지화된 메세지</returns>
    string GetShareMessage()
    {
        Localization localization = SingletonBehaviour<Localization>.instance;
        // An empty return means Localization or save data is missing. Every caller treats empty
        // text as a failure and does not share.
        if (null == localization)
        {
            Debug.LogWarning("[UILocalize] Localization gameobject is not found.");
            return string.Empty;
        }
        
        if (null == PlayerPersistantData.instance)
        {
            return string.Empty;
        }
        
        // 메세지 포맷 구성시 필요한 정보를 읽어옴
        int highScore = PlayerPersistantData.instance.data.highScore;

        string format = string.Empty;
        
        // 여러 개의 메세지 중 하나를 랜덤하게 선택
        switch (m_messageType)
        {
            case MessageType.SHARE_FRIEND:
            {
                // The integer Random.Range excludes its upper bound: with 5 IDs it returns 0 to 4,
                // so the index always stays in range.
                int randomIdx = Random.Range(0, SHARE_FRIEND_MSG_IDS.Length);
                format = localization.Get(SHARE_FRIEND_MSG_IDS[randomIdx]);
            }
                break;
            
            case MessageType.SHARE_ME:
            // Any unexpected value falls back to the self-share messages.
            default:
            {
                int randomIdx = Random.Range(0, SHARE_ME_MSG_IDS.Length);
            	format = localization.Get(SHARE_ME_MSG_IDS[randomIdx]);
			}
                break;
        }

        string url = "http://link.example/share";

        // Example: if the localized format is "High score {0}! {1}" and highScore is 1200, the
        // text becomes "High score 1200! " followed by the link. string.Format throws
        // FormatException if the localized text uses {2} or higher.
        string message = string.Format(format, highScore, url);
        
        Debug.Log(message);
        
        // 메세지 전송 직전, 친구초대 보상 수령 가능 여부 저장
        if (null != SocialManager.instance)
        {
            // A pending reward is marked only for friend shares while a reward can be claimed, and
            // the mark is written before the share opens; OnShareDone clears it.
            bool storingReceiveReward = SocialManager.instance.CanClaimShareReward() &&
                                        (MessageType.SHARE_FRIEND == m_messageType);
            if (storingReceiveReward)
            {
                PlayerPersistantData.instance.socialData.SetFlagForShareSNS(true);
            }
        }
        
        return message;
    }
    
    public void OnFacebookSelected()
    {
        string message = GetShareMessage();
        
        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError("Message is empty.");
            return;
        }
        
        // Facebook, Line and WeChat all lead to the same ShareAndroid call with the same message,
        // so the chosen button does not change the share.
        SystemUtils.ShareAndroid(message, OnShareDone);
    }
    
    public void OnLineSelected()
    {
        string message = GetShareMessage();
        
        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError("Message is empty.");
            return;
        }
        
        SystemUtils.ShareAndroid(message, OnShareDone);
    }
    
    public void OnWechatSelected()
    {
        string message = GetShareMessage();

        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError("Message is empty.");
            return;
        }
        
        SystemUtils.ShareAndroid(message, OnShareDone);
    }
    
    private void OnShareDone(bool result)
    {
        if (null != WechatManager.instance)
        {
        	// Removes the WeChat subscription first, so a second callback from that manager does
        	// not grant the reward twice.
        	WechatManager.instance.OnShareCallback -= OnShareDone;
        }
        
        if (result)
        {
            Debug.Log("Story shared successfully.");
            
            if (null == SocialManager.instance)
            {
                Debug.LogError("SocialManager is missing.");
                return;
            }

            // Eligibility is checked again here at completion rather than reusing the result from
            // GetShareMessage.
            bool sendReward = SocialManager.instance.CanClaimShareReward() &&
                                        (MessageType.SHARE_FRIEND == m_messageType);
            
            if (sendReward)
            {
                if (null == PlayerPersistantData.instance)
                {
                    Debug.LogError("PlayerPersistantData is missing.");
                    return;
                }
                
                // The payout amount comes from SocialManager, not from this component.
                int amount = SocialManager.instance.shareRewardAmount;
                
                // 재화 보상 제공 (팝업을 활용해 제공)
                PlayerPersistantData.instance.data.currency += amount;
                
                // 마지막 보상 날짜 저장
                PlayerPersistantData.instance.socialData.SetShareTimeToNow();
                // Cleared before saving, so the start screen does not pay it again on the next launch.
                PlayerPersistantData.instance.socialData.SetFlagForShareSNS(false);
                // Saves once after the currency, share time and flag have all changed, so the
                // three are stored together.
                PlayerPersistantData.instance.Save();
            
                // 지급 완료 팝업 표시
                if (null != m_rewardPopupPrefab)
                {
                    // The popup is a new instance; OnPopupClosed destroys it when it closes.
                    Popup popup = UnityEngine.Object.Instantiate(m_rewardPopupPrefab) as Popup;
                    popup.onCloseCallback += OnPopupClosed;
                    popup.Show();
                }
            }
        }
        else
        {
            Debug.Log("Share story failed for unknown reason.");
        }
        
        if (null != PlayerPersistantData.instance)
        {
            // Runs after failures as well as successes, unless an early return above has already
            // left, so a cancelled share leaves no pending reward.
            PlayerPersistantData.instance.socialData.SetFlagForShareSNS(false);
        }
        
        // 공유하기 창이 닫혀있지 않은 상태라면 닫아준다.
        if (null != cachedPanel && false == cachedPanel.enabled)
        {
            // The panel is still disabled from Awake, so the window was never shown; cancelling
            // the Popup on this same object dismisses it.
            Popup popup = GetComponent<Popup>();
            if (null == popup)
            {
                Debug.LogError("Popup component is missing.");
                return;
            }

            popup.OnCancelButtonPressed();
        }        
    }

    private void OnPopupClosed(Popup popup, Popup.Result result)
    {
        if (null != popup)
        {
            // Destroys the instantiated reward popup when it closes, so repeated rewards do not
            // leave copies in the scene.
            Destroy(popup.gameObject);
        }
    }
}
