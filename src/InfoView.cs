using UnityEngine;

/// <summary>
/// A popup that shows one line of text, optionally over a dimming overlay.
/// </summary>
[RequireComponent(typeof(Popup))]
public class InfoView : MonoBehaviour
{
	[SerializeField] GameObject m_overlay = null;
	[SerializeField] UILabel m_label = null;

	Popup m_popup;

	public bool showOverlay
	{
		set
		{
			if (null != m_overlay)
			{
				m_overlay.SetActive(value);
			}
		}
	}

	public string text
	{
		set
		{
			if (null != m_label)
			{
				m_label.text = value;
			}
		}
	}

	public Popup cachedPopup
	{
		get
		{
			if (null == m_popup)
			{
				m_popup = GetComponent<Popup>();
			}
			return m_popup;
		}
	}
}
