/*
 * Runs the title screen on top of the gameplay scene, which Awake loads additively. Start waits
 * for the game controller, disables it, and parks the player, referee and gameplay camera under
 * title anchors. It also hides the gameplay UI camera and pays any pending share reward. BeginPlay
 * removes the title UI, plays the start animations and enables updates. Once both animations
 * finish, LoadNextLevel hands control to gameplay and a timer blends the camera follow speed
 * before the screen destroys itself.
 */
using UnityEngine;
using System.Collections;

public class StartScreen : ZenvaVio.CustomBehaviour
{
	[SerializeField]	AnimationSet m_playerLoopAnimation = null;
	[SerializeField]	AnimationSet m_playerStartAnimation = null;
	[SerializeField] 	AnimationSet m_refereeLoopAnimation = null;
	[SerializeField] 	AnimationSet m_refereeStartAnimation = null;
	
	[SerializeField] 	float m_tweenTime = 1.5f;
	[SerializeField] 	Vector3 m_startSequenceTween = Vector3.zero;
	
	[SerializeField] 	Transform m_cameraRoot = null;
	[SerializeField] 	GameObject m_uiRoot = null;
	[SerializeField] 	Popup m_exitPopup = null;
	
	[SerializeField] 	Transform m_playerRoot = null;
	[SerializeField] 	Transform m_refereeRoot = null;
	[SerializeField] 	Popup m_rewardPopupPrefab = null;
	
	Camera m_gameplayUICamera = null;
	
	Player m_player = null;
	Referee m_referee = null;
	
	CameraFollow m_gamePlayCamera = null;
	Vector3 m_defaultCameraTween = Vector3.zero;
	Vector3 m_tweenDiff = Vector3.zero;
	
	bool m_updateTween = false;
	ZenvaVio.Timer m_timer = null;
	
	void Awake()
	{
		// The timer measures the camera blend started in LoadNextLevel. Its finish callback
		// restores the default speed and ends this screen.
		m_timer = gameObject.AddComponent<ZenvaVio.Timer>();
		m_timer.onFinishCallback += OnTweenEnd;
		// load game level on backgorund
		Application.LoadLevelAdditive("GamePlay");

		Debug.Log (string.Format ("Screen Size. Width: {0} x Height: {1}", Screen.width, Screen.height));
	}
	
	IEnumerator Start()
	{
		enabled = false;
		// waiting for game controller is spawned (in game scene)
		while (null == GameController.instance)
		{
			yield return null;
		}
		
		GameController.instance.enabled = false;
		
		m_player = FindObjectOfType(typeof(Player)) as Player;
		if (null != m_player)
		{
			m_player.animationManager.Play(m_playerLoopAnimation, true);
			
			if (null != m_playerRoot)
			{
				m_player.cachedTransform.parent = m_playerRoot;
				m_player.cachedTransform.localPosition = Vector3.zero;
			}
		}
		
		m_referee = FindObjectOfType(typeof(Referee)) as Referee;
		if (null != m_referee)
		{
			m_referee.animationManager.Play(m_refereeLoopAnimation, true);
			
			if (null != m_refereeRoot)
			{
				m_referee.cachedTransform.parent = m_refereeRoot;
				m_referee.cachedTransform.localPosition = Vector3.zero;
			}
		}
		
		m_gamePlayCamera = (null != GamePlayCamera.instance) ? GamePlayCamera.instance.cameraFollow : null;
		if (null != m_gamePlayCamera)
		{
			m_gamePlayCamera.target = null;
			// The follow target is cleared while the camera sits under the title anchor.
			// LoadNextLevel points it at the player again.
			m_gamePlayCamera.cachedTransform.AttachTo(m_cameraRoot, TransformAttachMode.PARENT_ORIGIN);
		}
		
		GameObject gameplayUIRoot = GameObject.Find("GamePlayUI");
		m_gameplayUICamera = gameplayUIRoot.transform.Find("UICamera").camera;
		if (null != m_gameplayUICamera)
		{
			m_gameplayUICamera.enabled = false;
			// The collider on the UI camera's parent is turned off too, and LoadNextLevel turns
			// both back on.
			m_gameplayUICamera.transform.parent.collider.enabled = false;
		}
			
		// start game
		Time.timeScale = 1f;
		
		// give share reward if any
		if (null != PlayerPersistantData.instance && null != SocialManager.instance && true == PlayerPersistantData.instance.socialData.didShareSNS)
		{
			int rewardAmount = SocialManager.instance.shareRewardAmount;
			PlayerPersistantData.instance.data.currency += rewardAmount;
			PlayerPersistantData.instance.Save();
			
			// The share flag checked in the condition above is cleared, so the same share is paid
			// only once.
			PlayerPersistantData.instance.socialData.SetShareTimeToNow(false);
			PlayerPersistantData.instance.socialData.SetFlagForShareSNS(false, true);
			
			if (null != m_rewardPopupPrefab)
			{
				Popup rewardPopup = Instantiate(m_rewardPopupPrefab) as Popup;
				rewardPopup.onCloseCallback += OnPopupClosed;
				rewardPopup.Show();
			}
		}
	}
	
	void OnPopupClosed(Popup popup, Popup.Result result)
	{
		if (null != popup)
		{
			Destroy(popup.gameObject);
		}
	}
	
	void Update()
	{
		if (false == m_updateTween)
			UpdateGameStart();
		else
			UpdateTween();
	}
	
	public void BeginPlay()
	{
		// Clearing the pending interstitial request means a cache completing from now on will not
		// show an ad.
		ChartboostManager.instance.DoNotShowInterstitial();
		if (null != m_exitPopup)
		{
			Destroy(m_exitPopup.gameObject, 0.1f);
		}
		
		if (null != m_uiRoot)
		{
			Destroy(m_uiRoot, 0.3f);
		}
		
		enabled = true;
		
		if (null != m_player)
		{
			m_player.animationManager.Play(m_playerStartAnimation);
		}
		
		if (null != m_referee)
		{
			m_referee.animationManager.Play(m_refereeStartAnimation);
		}
		
		m_updateTween = false;
	}
	
	void LoadNextLevel()
	{
		// turn on ui camera
		if (null != m_gameplayUICamera)
		{
			m_gameplayUICamera.enabled = true;
			m_gameplayUICamera.transform.parent.collider.enabled = true;
		}
		
		if (null != m_player)
		{
			m_player.cachedTransform.parent = null;
			if (null != m_gamePlayCamera)
			{
				m_gamePlayCamera.target = m_player.cameraRoot;
				m_defaultCameraTween = m_gamePlayCamera.translationInterpolationSpeed;
				m_gamePlayCamera.translationInterpolationSpeed = m_startSequenceTween;
				// This is the per-second step that moves the follow speed from the start value to
				// the default over the tween time. Example: default (10,10,10), start (1,1,1) and
				// a time of 1.5 give 6 per second, reaching the default after 1.5 seconds.
				m_tweenDiff = (m_defaultCameraTween - m_startSequenceTween) / m_tweenTime;
				
				m_gamePlayCamera.cachedTransform.parent = null;
			}
		}
		
		if (null != m_referee)
		{
			m_referee.cachedTransform.parent = null;
		}
		
		m_updateTween = true;
		m_timer.CountDown(m_tweenTime);
		
		GameController.instance.enabled = true;
	}
	
	void OnTweenEnd()
	{
		if (null != m_gamePlayCamera)
			m_gamePlayCamera.translationInterpolationSpeed = m_defaultCameraTween;
		// The whole title screen object is destroyed once the blend ends, along with its timer.
		Destroy(gameObject);
	}
	
	void UpdateTween()
	{
		if (null != m_gamePlayCamera)
			m_gamePlayCamera.translationInterpolationSpeed += m_tweenDiff * Time.deltaTime;
	}
		
	void UpdateGameStart()
	{
		// A missing player or referee skips the animation wait, so gameplay starts on the first
		// update after BeginPlay.
		if (null == m_player || null == m_referee)
		{
			LoadNextLevel();
			return;
		}
		
		if (true == m_player.animationManager.isFinishPlaying &&
			true == m_referee.animationManager.isFinishPlaying)
		{
			LoadNextLevel();
		}
	}
}
