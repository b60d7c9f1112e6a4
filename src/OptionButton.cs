/*
 * Creates the options popup once in Awake, hides it at once and reuses that same instance on every
 * press. The close callback does nothing.
 */
using UnityEngine;

public class OptionButton : ZenvaVio.CustomBehaviour
{
	[SerializeField] OptionPopup m_optionPopupPrefab = null;
	
	OptionPopup m_popup = null;
		
	void Awake()
	{
		m_popup = Instantiate(m_optionPopupPrefab) as OptionPopup;
		m_popup.onCloseCallback += OnPopupClose;
		m_popup.Hide();
	}
	
	public void OnButtonPressed()
	{
		if (null != m_popup)
		{
			m_popup.Show();
		}
	}
	
	void OnPopupClose(Popup _popup, Popup.Result _result)
	{
	}
}
