using UnityEngine;

/// <summary>
/// Shows the notices sent as "notif_display" (text, seconds) on its label for that many seconds of
/// real time. Kept across scenes.
/// </summary>
public class NotificationMessage : ZenvaVio.SingletonBehaviour<NotificationMessage>
{
	[SerializeField] UILabel m_label = null;

	float m_hideTime;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		ZenvaVio.Messenger<string, float>.Register("notif_display", OnDisplay);
		if (null != m_label)
		{
			m_label.enabled = false;
		}
	}

	void OnDestroy()
	{
		ZenvaVio.Messenger<string, float>.Unregister("notif_display", OnDisplay);
	}

	void OnDisplay(string _text, float _seconds)
	{
		if (null == m_label)
		{
			return;
		}

		m_label.text = _text;
		m_label.enabled = true;
		m_hideTime = Time.realtimeSinceStartup + _seconds;
	}

	void Update()
	{
		if (null != m_label && m_label.enabled && Time.realtimeSinceStartup >= m_hideTime)
		{
			m_label.enabled = false;
		}
	}
}
