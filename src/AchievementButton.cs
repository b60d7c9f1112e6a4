/*
 * Shows an alert badge on an achievement button while any achievement reward is unclaimed, and
 * opens an achievement popup on press. Start subscribes to the manager's unlock callback and
 * OnDestroy removes it. Every unlock and every popup close re-evaluates the badge through
 * CheckAlert.
 */
using UnityEngine;

public class AchievementButton : ZenvaVio.CustomBehaviour
{
	[SerializeField] UISprite m_alert = null;
	[SerializeField] AchievementPopup m_popupPrefab = null;
	
	AchievementPopup m_popup = null;
	
	void OnDestroy()
	{
		if (null == AchievementManager.instance)
		{
			return;
		}
		
		AchievementManager.instance.achievementUnlockCallback -= OnAchievementUnlocked;
	}
	
	void Start()
	{
		if (null == AchievementManager.instance)
		{		
			Debug.LogError("AchievementManager is missing.");
			return;
		}
		
		AchievementManager.instance.achievementUnlockCallback += OnAchievementUnlocked;
		CheckAlert();
	}
	
	void OnAchievementUnlocked(Achievement achievement, Achievement.Tier prevTier, Achievement.Tier nextTier)
	{
		CheckAlert();
	}
	
	/// <summary>
	/// The badge is visible only when the manager reports an unclaimed count above zero. Its
	/// animation is played on each check whenever one exists, whether the badge ends up shown or
	/// hidden.
	/// </summary>
	void CheckAlert()
	{
		if (null == AchievementManager.instance || null == m_alert)
		{
			return;
		}
		
		bool show = AchievementManager.instance.unclaimedCount > 0;
		m_alert.gameObject.SetActive(show);
		
		if (m_alert.animation)
		{
			m_alert.animation.Play();
		}
	}
	
	public void OnButtonPressed()
	{
		if (null != m_popupPrefab)
		{
			m_popup = Instantiate(m_popupPrefab) as AchievementPopup;
			m_popup.onCloseCallback += OnPopupClose;
			m_popup.Show();
			
			if (null != m_alert && m_alert.animation)
			{
				m_alert.animation.Stop();
			}
		}
	}
	
	void OnPopupClose(Popup _popup, Popup.Result _result)
	{
		Destroy(m_popup.gameObject);
		CheckAlert();
	}
}
