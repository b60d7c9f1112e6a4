/*
 * Keeps one persistent Chartboost interstitial controller across scenes. It requests a cached ad
 * and shows it only when a cache completes while a show request is pending. On resume, a request
 * is raised only if total score is at least 1000 and more than 300 seconds have passed since the
 * last shown ad. The shown callback records that time. Event handlers are attached while enabled
 * and removed when disabled.
 */
using UnityEngine;

public class ChartboostManager : ZenvaVio.SingletonBehaviour<ChartboostManager>
{
	bool m_bShouldShowInterstitial = false;
	/// <summary>
	/// Starting at -500 makes the first resume after launch pass the gap check, because elapsed
	/// time begins above 500.
	/// </summary>
	float m_lastTimeInterstitialShown = -500.0f;

	void Awake()
	{
		Debug.Log("CB Awake");
		Init();
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		Debug.Log("CB OnEnable");
		Chartboost.CBManager.didFailToLoadInterstitialEvent += didFailToLoadInterstitial;
		Chartboost.CBManager.didCacheInterstitialEvent += didCacheInterstitial;
		Chartboost.CBManager.didShowInterstitialEvent += didShowInterstitial;
	}

	void OnDisable()
	{
		Debug.Log("CB OnDisable");
		Chartboost.CBManager.didFailToLoadInterstitialEvent -= didFailToLoadInterstitial;
		Chartboost.CBManager.didCacheInterstitialEvent -= didCacheInterstitial;
		Chartboost.CBManager.didShowInterstitialEvent -= didShowInterstitial;
	}

	void Init()
	{
		Debug.Log("CB Init");
		Chartboost.CBBinding.init ();
		m_bShouldShowInterstitial = false;
		Chartboost.CBBinding.cacheInterstitial (null);
	}
	
	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Chartboost.CBBinding.onBackPressed();
		}
	}

	public void DoNotShowInterstitial()
	{
		Debug.Log("CB DoNotShowInterstitial");
		m_bShouldShowInterstitial = false;
	}

	public void ShowInterstitial()
	{
		Debug.Log("CB ShowInterstitial");
		m_bShouldShowInterstitial = true;
		Chartboost.CBBinding.cacheInterstitial (null);
	}

	void OnApplicationPause(bool paused) {
		if (false == paused) {
			Debug.Log("CB OnApplication Resume");
			if (PlayerPersistantData.instance.data.totalScore < 1000)
			{
				return;
			}

			float elapsedTime = Time.realtimeSinceStartup - m_lastTimeInterstitialShown; 
			Debug.Log("Time.realtimeSinceStartup: " + Time.realtimeSinceStartup);
			Debug.Log("Elapsed Time since intersitial shown: " + elapsedTime);

			// A negative elapsed value is also treated as due. Example: last shown at 100 and
			// resumed at 450 gives 350, which is over 300, so a new ad is cached and shown.
			if ((elapsedTime < 0.0) || (elapsedTime > 300.0)) {
				// lets cache and show an interstitial
				Debug.Log("CB Caching Interstitial");
				m_bShouldShowInterstitial = true;
				Chartboost.CBBinding.cacheInterstitial (null);
			}
		}
	}

	public void didFailToLoadInterstitial(string location)
	{
		Debug.Log("CB didFailToLoadInterstitial");
	}

	public void didCacheInterstitial(string location)
	{
		Debug.Log("CB didCacheInterstitial");
		if (true == m_bShouldShowInterstitial) {
			m_bShouldShowInterstitial = false;
			Chartboost.CBBinding.showInterstitial (location);
		}
	}

	public void didShowInterstitial(string location)
	{
		Debug.Log ("CB didShowInterstitial");
		m_lastTimeInterstitialShown = Time.realtimeSinceStartup;
	}
}
