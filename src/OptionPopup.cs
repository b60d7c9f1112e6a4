/*
 * A settings popup that shows and changes the music, sound, notification, language and
 * global-ranking choices. Button handlers call the Enable and Select methods, which write the
 * value to the Option object or to the social player record and then redraw the matching buttons.
 * Refresh runs from Update each frame until it has once found both Option and the player data, and
 * then stops. Closing the popup saves Option's player prefs and the social record.
 */
using UnityEngine;
using ZenvaVio;

public class OptionPopup : Popup
{
	[SerializeField]
	Option m_optionPrefab;

	[SerializeField]
	UIButton m_musicOnButton;

	[SerializeField]
	UIButton m_musicOffButton;

	[SerializeField]
	UIButton m_soundOnButton;

	[SerializeField]
	UIButton m_soundOffButton;

	[SerializeField]
	UIButton m_notificationOnButton;

	[SerializeField]
	UIButton m_notificationOffButton;

	[SerializeField]
	UIButton m_rankingOnButton;

	[SerializeField]
	UIButton m_rankingOffButton;

	[SerializeField]
	UIButton[] m_languageButtons;

	[SerializeField]
	Popup m_notificationPopupPrefab;

	Option m_option;

	/// <summary>
	/// Resolves Option once, using Option.instance or, when no instance exists, a copy of
	/// m_optionPrefab, and caches the result in m_option. If neither is available it stays null and
	/// is tried again on the next access.
	/// </summary>
	Option option
	{
		get 
		{
			if (null == m_option)
			{
				if (null == Option.instance && null != m_optionPrefab)
				{
					m_option = GameObject.Instantiate(m_optionPrefab) as Option;
				}
				else
				{
					m_option = Option.instance;
				}
			}
			
			return m_option; 
		}
	}

	PlayerPersistantData m_playerSavedData;

	PlayerPersistantData playerSavedData
	{
		get
		{ 
			if (null == m_playerSavedData)
			{
				m_playerSavedData = PlayerPersistantData.instance;
			}

			return m_playerSavedData; 
		}
	}

	/// <summary>
	/// Set once Refresh has drawn the current state, which stops Update from calling it again.
	/// </summary>
	bool m_refresh = false;

	protected override void OnClose (Result _result)
	{
		base.OnClose (_result);

		if (null != option)
		{
			option.SavePlayerPrefs ();
		}
		// So is the choice to hide from the global ranking, kept in the social record.
		if (null != playerSavedData)
		{
			playerSavedData.socialData.Save();
		}
	}

	private void Refresh()
	{
		if (null == option || null == playerSavedData)
		{
			return;
		}

		ToggleButtons(m_musicOnButton, m_musicOffButton, option.musicOn);
		ToggleButtons(m_soundOnButton, m_soundOffButton, option.soundOn);
		ToggleButtons(m_notificationOnButton, m_notificationOffButton, option.notificationOn);
		ToggleLanguageButtons(option.language);
		// The ranking buttons are only drawn when a social player exists; otherwise they keep
		// their current look.
		if (null != playerSavedData.socialData.player)
		{
			ToggleButtons(m_rankingOnButton, m_rankingOffButton, !playerSavedData.socialData.player.HideFromGlobal);
		}

		m_refresh = true;
	}

	private void EnableMusic(bool _enable)
	{
		option.musicOn = _enable;
		ToggleButtons(m_musicOnButton, m_musicOffButton, option.musicOn);	
	}

	private void EnableSound(bool _enable)
	{
		option.soundOn = _enable;
		ToggleButtons(m_soundOnButton, m_soundOffButton, option.soundOn);
	}

	private void EnableNotification(bool _enable)
	{
		option.notificationOn = _enable;
		// Scheduling is only touched when a MatchNotification instance exists, but the setting is
		// stored either way.
		if (null != MatchNotification.instance)
		{
			if (_enable)
			{
				MatchNotification.instance.RegisterAllNotifications();
			}
			else
			{
				MatchNotification.instance.CancelNotifications();
			}
		}
		ToggleButtons(m_notificationOnButton, m_notificationOffButton, option.notificationOn);
	}

	private void EnableGlobalRanking(bool _enable)
	{
		// Without a social player there is no record to keep the choice in.
		if (null == playerSavedData || null == playerSavedData.socialData.player)
		{
			return;
		}
		// HideFromGlobal holds the inverse of the ranking being on.
		playerSavedData.socialData.player.HideFromGlobal = !_enable;
		ToggleButtons(m_rankingOnButton, m_rankingOffButton, !playerSavedData.socialData.player.HideFromGlobal);
	}

	private void SelectLanguage(Option.Language _lang)
	{
		option.language = _lang;
		// When notifications are on, they are cancelled and registered again after the language
		// change, so the scheduled set is rebuilt.
		if (null != MatchNotification.instance && option.notificationOn)
		{
			MatchNotification.instance.CancelNotifications();
			MatchNotification.instance.RegisterAllNotifications();
		}
		ToggleLanguageButtons(option.language);
	}

	/// <summary>
	/// The button that matches the current state is disabled. With music on, the on button is
	/// greyed out and only the off button can be pressed.
	/// </summary>
	private void ToggleButtons(UIButton _onButton, UIButton _offButton, bool _onOff)
	{
		if (null == _onButton || null == _offButton)
		{
			return;
		}

		EnableButton(_onButton, !_onOff);
		EnableButton(_offButton, _onOff);
	}

	private void ToggleLanguageButtons(Option.Language _lang)
	{
		// Buttons are indexed by Option.Language value, so there must be at least Language.MAX of
		// them; otherwise nothing is redrawn.
		if (m_languageButtons == null || m_languageButtons.Length < (int)Option.Language.MAX)
		{
			return;
		}

		// The button of the selected language is disabled and every other one is enabled.
		int index = (int)option.language;
		for (int i = 0; i < m_languageButtons.Length; ++i)
		{
			EnableButton(m_languageButtons[i], index != i);
		}
	}

	private void EnableButton(UIButton _button, bool _enable)
	{
		// Tints every UIWidget under the button, except one on the button's own transform, with
		// the button's default or disabled color.
		UIWidget[] widgets = _button.gameObject.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i)
		{
			if (widgets[i].transform == _button.transform)
			{
				continue;
			}

			widgets[i].color = _enable ? _button.defaultColor : _button.disabledColor;
		}
		_button.isEnabled = _enable;
	}

	public void OnMusicOnButtonPressed()
	{
		EnableMusic (true);
	}

	public void OnMusicOffButtonPressed()
	{
		EnableMusic (false);
	}

	public void OnSounOnButtonPressed()
	{
		EnableSound (true);
	}

	public void OnSoundOffButtonPressed()
	{
		EnableSound (false);
	}

	/// <summary>
	/// Turning notifications on goes through a confirmation popup. A CONFIRMED result enables them,
	/// any other result disables them, and the popup object is destroyed in both cases. With no
	/// popup prefab assigned, the button does nothing.
	/// </summary>
	public void OnNotificationOnButtonPressed()
	{
		if (null != m_notificationPopupPrefab)
		{
			m_notificationPopup = GameObject.Instantiate(m_notificationPopupPrefab) as Popup;
			m_notificationPopup.Show();
			m_notificationPopup.onCloseCallback+= 
			delegate(Popup _popup, Result _result)
			{
				EnableNotification(_result == Result.CONFIRMED);
				GameObject.Destroy(m_notificationPopup.gameObject);
			};

		}
	}
	
	private Popup m_notificationPopup;

	public void OnNotificationOffButtonPressed()
	{
		EnableNotification (false);
	}

	public void OnGlobalRankingOnButtonPressed()
	{
		EnableGlobalRanking(true);
	}

	public void OnGlobalRankingOffButtonPressed()
	{
		EnableGlobalRanking(false);
	}

	public void OnEnglishButtonPressed()
	{
		SelectLanguage(Option.Language.ENG);
	}

	public void OnTraditionalChineseButtonPressed()
	{
		SelectLanguage(Option.Language.ZH_HANT);
	}
	
	public void OnSimplifiedChineseButtonPressed()
	{
		SelectLanguage(Option.Language.ZH_HANS);
	}
	
	public void OnJapaneseButtonPressed()
	{
		SelectLanguage(Option.Language.JP);
	}
	
	public void OnThaiButtonPressed()
	{
		SelectLanguage(Option.Language.TH);
	}
	
	public void OnBahasaButtonPressed()
	{
		SelectLanguage(Option.Language.IN);
	}

	void Update()
	{
		if (!m_refresh)
		{
			Refresh();
		}
	}
}
