/*
 * Singleton that holds the music, sound, notification and language settings, where each setter
 * also applies its effect by muting SoundManager or broadcasting a Messenger event. Awake takes
 * the existing Localization or instantiates the prefab. Start loads the saved values through the
 * setters, and OnDestroy writes them back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaVio;

public class Option : SingletonBehaviour<Option> 
{
	public const string NOTIFICATION_SETTING_EVENT = "option_notification_seting";
	public const string LANGUAGE_CHANGE_EVENT = "option_language_change";
	
	/// <summary>
	/// The order must match Localization.languages and SystemUtils.DEVICE_LANGUAGES, since values
	/// are used as indexes into both.
	/// </summary>
	public enum Language
	{
		NONE = -1,
		ENG = 0,
		ZH_HANT = 1,
		ZH_HANS = 2,
		JP = 3,
		TH = 4,
		IN = 5,
		MAX
	}

	private const string MUSIC_ON_KEY = "musicOn";
	private const string SOUND_ON_KEY = "soundOn";
	private const string NOTIFICATION_ON_KEY = "notificationOn";
	
	[SerializeField] private bool m_musicOn = true;
	public bool musicOn
	{
		get
		{
			return m_musicOn;
		}
		set
		{
			// SoundManager may not exist yet, but the flag is stored either way.
			if ( null != SoundManager.instance )
			{
				SoundManager.instance.bgmMute = !value;
			}
			m_musicOn = value;
		}
	}
	[SerializeField] private bool m_soundOn = true;
	public bool soundOn
	{
		get
		{
			return m_soundOn;
		}
		set
		{
			if (null != SoundManager.instance)
			{
				SoundManager.instance.sfxMute = !value;
			}
			m_soundOn = value;
		}
	}
	
	[SerializeField] private bool m_notificatonOn;
	public bool notificationOn
	{
		get
		{
			return m_notificatonOn;
		}
		set
		{
			m_notificatonOn = value;
			// Fires on every assignment, including the load in Start, even when the value has not
			// changed.
			Messenger<bool>.Invoke(NOTIFICATION_SETTING_EVENT, value);
		}
	}
	
	[SerializeField] private Localization m_localisationPrefab;
	private Localization m_localisation;
	
	[SerializeField] private Language m_language = Language.NONE;
	public Language language
	{
		get
		{
			return m_language;
		}
		set
		{
			int iLang = (int)value;
			// NONE (-1), or an index past the loaded language files, leaves Localization's current
			// language alone, but the value is still stored and broadcast.
			if (null != m_localisation && iLang >= 0 && iLang < m_localisation.languages.Length )
			{
				m_localisation.currentLanguage = m_localisation.languages[iLang].name;
			}
			m_language = value;
			Messenger<Language>.Invoke(LANGUAGE_CHANGE_EVENT, value);
		}
	}
	
	private void Awake()
	{
		if ( null == Localization.instance && null != m_localisationPrefab )
		{
			m_localisation = GameObject.Instantiate(m_localisationPrefab) as Localization;
		}
		else
		{
			m_localisation = Localization.instance;
		}
		
		Debug.Log(ToString());
	}
	
	private void Start()
	{
		LoadPlayerPrefs();
	}
	
	private void OnDestroy()
	{
		SavePlayerPrefs();
	}

	public override string ToString ()
	{
		return string.Format ("[Option: musicOn={0}, soundOn={1}, notificationOn={2}, language={3}]", 
			musicOn, soundOn, notificationOn, language);
	}

	public void LoadPlayerPrefs()
	{
		musicOn = PlayerPrefUtils.GetBool( MUSIC_ON_KEY, musicOn );
		soundOn = PlayerPrefUtils.GetBool( SOUND_ON_KEY, soundOn );
		notificationOn = PlayerPrefUtils.GetBool( NOTIFICATION_ON_KEY, notificationOn );
		
		// Workaround: notifications are forced off for app versions before 1.1.0
		AppVersion notificationsFromAppVersion = new AppVersion(1,1,0);
		if ( SystemUtils.appVersion.CompareTo (notificationsFromAppVersion) < 0 )
		{
			notificationOn = false;
		}
		
		if ( null != m_localisation )
		{
			m_localisation.LoadPlayerPrefs();
			List<string> localizationLanguages = new List<string>();
			foreach ( TextAsset t in m_localisation.languages)
			{
				localizationLanguages.Add(t.name);
			}
			
			if ( !string.IsNullOrEmpty(m_localisation.currentLanguage) )
			{
				// A saved language is set through the field rather than the setter, so no change
				// event fires. A name missing from the list gives IndexOf -1, which is NONE.
				m_language = (Language)localizationLanguages.IndexOf(m_localisation.currentLanguage);
			}
			else
			{
				string language = SystemUtils.GetDeviceLanguage().ToLower();
				Debug.Log( "Select device language." + language );
				int selectedLanguage;
				// Stops at the first code that the device language starts with, so earlier entries
				// win when several match. With no match, the loop ends at DEVICE_LANGUAGES.Length.
				for ( selectedLanguage = 0 ; selectedLanguage < SystemUtils.DEVICE_LANGUAGES.Length; ++ selectedLanguage )
				{
					string l = SystemUtils.DEVICE_LANGUAGES[selectedLanguage];
					if ( language.StartsWith(l) )
					{
						break;
					}
				}
				// Any index at or past MAX (6) falls back to ENG. The setter then updates
				// Localization and raises the change event.
				this.language = (Language) (selectedLanguage < (int)Language.MAX ? selectedLanguage : 0);
				Debug.Log( "Selected language: " + this.language);
			}
		}
	}

	public void SavePlayerPrefs()
	{
		PlayerPrefUtils.SetBool( MUSIC_ON_KEY, musicOn );
		PlayerPrefUtils.SetBool( SOUND_ON_KEY, soundOn );
		PlayerPrefUtils.SetBool( NOTIFICATION_ON_KEY, notificationOn );
		
		if ( null != m_localisation )
		{
			m_localisation.SetPlayerPrefs();
		}

		// Writes the preferences set above to storage now.
		PlayerPrefs.Save();
	}	
}
