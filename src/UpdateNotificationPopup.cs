/*
 * Once player data exists, shows an update notice only for major version 1, minor version 0 on an
 * install that was not clean. The background stays hidden until then. Otherwise, and on any close,
 * the popup destroys itself.
 */
using UnityEngine;
using System.Collections;

public class UpdateNotificationPopup : Popup 
{
	[SerializeField] UISprite m_background = null;

	IEnumerator Start()
	{
		if (null != m_background)
		{
			m_background.enabled = false;
		}

		while (null == PlayerPersistantData.instance)
		{
			yield return null;
		}
		
		if (1 == SystemUtils.appVersion.major &&
			0 == SystemUtils.appVersion.minor &&
			false == PlayerPersistantData.instance.cleanInstall)
		{
			// pop up notification
			if (null != m_background)
			{
				m_background.enabled = true;
			}
			Show();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	protected override void OnClose(Result _result)
	{
		base.OnClose(_result);
		Destroy(gameObject);
	}
}
