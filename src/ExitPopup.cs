/*
 * Quit confirmation that hides by deactivating its children rather than itself, so the popup
 * object stays active while hidden. The back button shows it when hidden and otherwise closes it
 * as canceled. Closing with OK quits the application.
 */
using UnityEngine;

public class ExitPopup : Popup
{
	bool m_isHidden = false;
	
	void Start()
	{
		Hide();
	}
	
	public override void Show()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		
		m_isHidden = false;
	}
	
	public override void Hide()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		m_isHidden = true;
	}
	
	protected override void OnClose(Result _result)
	{
		base.OnClose(_result);
		
		if (_result == Result.OK)
		{
			Application.Quit();
		}
	}
	
	public override void OnBackButtonPressed()
	{
		if (true == m_isHidden)
		{
			Show();
		}
		else
		{
			OnClose(Result.CANCELED);
		}
	}
}
