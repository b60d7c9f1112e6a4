/*
 * Bootstrap object that, in Awake, makes sure each game-wide singleton manager exists, creating
 * missing ones from serialized prefabs. Its Start coroutine then waits until the options have a
 * language, gives the player a default name if none is saved, and destroys the bootstrap object.
 */
using System.Collections;
using UnityEngine;

public class SytemInit : MonoBehaviour
{

	/// <summary>
	/// Prefabs used only as templates for the singletons requested in Awake.
	/// </summary>
	[SerializeField]
	private AchievementManager		m_achievementManagerPrefab;
	[SerializeField]
	private ChallengeManager		m_challengeManagerPrefab;
	[SerializeField]
	private SoundManager 			m_soundManagerPrefab;
	[SerializeField]
	private Option					m_optionPrefab;
	[SerializeField]
	private Localization			m_localizationPrefab;
	[SerializeField]
	private RenderSettingManager	m_renderSettingsPrefab;
	[SerializeField]
	private ChartboostManager		m_chartBoostManagerPrefab;
	[SerializeField]
	private SocialManager			m_socialManagerPrefab;
	[SerializeField]
	private AppLiftNativeAd			m_appliftNativeAdPrefab;
	[SerializeField]
	private GoogleAnalyticsManager	m_googleAnalyticsManager;
	[SerializeField]
	private WechatManager			m_wechatManager;
	[SerializeField]
	private AndroidBackButtonManager 	m_backButtonManager;
	[SerializeField]
	private NotificationMessage 	m_notificationPrefab;

	void Awake()
	{
		// The persistent player data is requested by a name string rather than from a prefab.
		ZenvaVio.SingletonBehaviour<PlayerPersistantData>.GetInstanceOrCreate("PlayerInfo");
		ZenvaVio.SingletonBehaviour<AchievementManager>.GetInstanceOrCreate(m_achievementManagerPrefab);
		ZenvaVio.SingletonBehaviour<ChallengeManager>.GetInstanceOrCreate(m_challengeManagerPrefab);
		ZenvaVio.SingletonBehaviour<SoundManager>.GetInstanceOrCreate(m_soundManagerPrefab);
		ZenvaVio.SingletonBehaviour<Option>.GetInstanceOrCreate(m_optionPrefab);
		ZenvaVio.SingletonBehaviour<Localization>.GetInstanceOrCreate(m_localizationPrefab);
		ZenvaVio.SingletonBehaviour<RenderSettingManager>.GetInstanceOrCreate(m_renderSettingsPrefab);
		ZenvaVio.SingletonBehaviour<ChartboostManager>.GetInstanceOrCreate(m_chartBoostManagerPrefab);
		ZenvaVio.SingletonBehaviour<SocialManager>.GetInstanceOrCreate(m_socialManagerPrefab);
		ZenvaVio.SingletonBehaviour<AppLiftNativeAd>.GetInstanceOrCreate(m_appliftNativeAdPrefab);
		ZenvaVio.SingletonBehaviour<GoogleAnalyticsManager>.GetInstanceOrCreate(m_googleAnalyticsManager);
		ZenvaVio.SingletonBehaviour<WechatManager>.GetInstanceOrCreate(m_wechatManager);

		ZenvaVio.SingletonBehaviour<NotificationMessage>.GetInstanceOrCreate(m_notificationPrefab);

		ZenvaVio.SingletonBehaviour<AndroidBackButtonManager>.GetInstanceOrCreate(m_backButtonManager);
	}

	/// <summary>
	/// As a coroutine, Start checks once per frame until the language is no longer NONE.
	/// </summary>
	private IEnumerator Start()
	{
		// wait for initial option setting
		while(ZenvaVio.SingletonBehaviour<Option>.instance.language == Option.Language.NONE)
			yield return null;

		PlayerData playerData = ZenvaVio.SingletonBehaviour<PlayerPersistantData>.instance.data;
		SocialData	socialData = ZenvaVio.SingletonBehaviour<PlayerPersistantData>.instance.socialData;
		// Only an empty or missing name is replaced, and the default is mirrored into the social
		// profile before saving.
		if(string.IsNullOrEmpty(playerData.name))
		{
			playerData.name			= PlayerDefaultName.Get();
			socialData.player.Name	= playerData.name;
			ZenvaVio.SingletonBehaviour<PlayerPersistantData>.instance.Save();
		}

		// Its one-time work done, the initializer removes its own game object.
		Destroy(gameObject);
	}
}
