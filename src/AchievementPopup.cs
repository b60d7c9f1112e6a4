/*
 * Fills the achievement popup with one item for each visible achievement from AchievementManager,
 * inside a scroll view grid. It does nothing if the manager, its list, the prefab, the grid or the
 * scroll panel is missing.
 */
using UnityEngine;
using ZenvaVio;

public class AchievementPopup : Popup
{
	[SerializeField]
	AchievementPopupItem m_popupItemPrefab;

	[SerializeField]
	UIGrid m_popupItemRoot;

	[SerializeField]
	UIScrollView m_scrollViewPanel;

	void Start()
	{
		if ( (null == SingletonBehaviour<AchievementManager>.instance) || (SingletonBehaviour<AchievementManager>.instance.achievements == null) ) { 
			return; 
		}

		var achievements = SingletonBehaviour<AchievementManager>.instance.achievements;

		if ((null == m_popupItemPrefab) || (null == m_popupItemRoot)) {
			return;
		}
		if ((null == m_scrollViewPanel) || (null == m_scrollViewPanel.panel)) {
			return;
		}

		//update anchor just in case after scrollView is ready
		m_scrollViewPanel.panel.UpdateAnchors();

		//Setup popup item dynamically
		for ( int i=0; i<achievements.Length; i ++ ) {
			if (achievements[i].hidden ) { continue; }

			var popupItem = Instantiate(m_popupItemPrefab) as AchievementPopupItem;
			popupItem.scrollRoot = m_scrollViewPanel.panel;
			popupItem.achievement = achievements[i];
			popupItem.transform.parent = m_popupItemRoot.transform;
			popupItem.transform.localScale = Vector3.one;
			// Names use the index in the full list, so hidden achievements leave gaps in the
			// numbering.
			popupItem.name = "Item " + i;
		}

		//reposition when ready
		m_popupItemRoot.Reposition();
	}
}
