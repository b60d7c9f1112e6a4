/*
 * Opens a fresh instance of the daily popup prefab on each press and destroys that instance when
 * it reports closing. A missing prefab only logs an error.
 */
using UnityEngine;

public class DailyButton : ZenvaVio.CustomBehaviour
{
	[SerializeField] Popup m_popupPrefab = null;

	public void OnButtonPressed()
	{
		if (null == m_popupPrefab)
		{
			Debug.LogError("Daily Popup prefab is missing.");
			return;
		}

		var popup = Instantiate(m_popupPrefab) as Popup;
		popup.onCloseCallback += OnPopupClosed;
		popup.Show();
	}

	void OnPopupClosed(Popup popup, Popup.Result result)
	{
		if (null == popup)
		{
			return;
		}

		Destroy(popup.gameObject);
	}
}
