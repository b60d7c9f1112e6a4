/*
 * Toggles an edit-name input from a button and keeps the button disabled while the social manager
 * reports an FB connection. Start waits until SocialManager.instance exists and then sets the
 * first state. After that, the fb_login and fb_logout messages flip it, and they are only
 * registered while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

[RequireComponent(typeof(UIButton))]
public class EditNameButton : MonoBehaviour
{
	[SerializeField] private EditPlayerName m_inputField;
	
	private UIButton m_button;
	
	/// <summary>
	/// Looks up the UIButton on first use and caches it; RequireComponent guarantees this object
	/// has one.
	/// </summary>
	private UIButton button
	{
		get
		{
			if ( null == m_button )
			{
				m_button = gameObject.GetComponent<UIButton>();
			}
			return m_button;
		}
	}

	private IEnumerator Start()
	{
		while ( SocialManager.instance == null )
		{
			yield return null;
		}
		
		button.isEnabled = ! SocialManager.instance.IsConnectedToFB();
	}
	
	private void OnEnable()
	{
		Messenger.Register( "fb_login", OnFBLogin );
		Messenger.Register( "fb_logout", OnFBLogOut );
		if ( null != m_inputField && null != PlayerPersistantData.instance )
		{
			m_inputField.SetName(PlayerPersistantData.instance.data.name);
		}
	}
	
	private void OnDisable()
	{
		Messenger.Unregister( "fb_login", OnFBLogin );
		Messenger.Unregister( "fb_logout", OnFBLogOut );
	}
	
	private void OnFBLogin()
	{
		if ( null == this ) // Object already destroyed it can still be called here due to Unity Telegram system
		{
			return;
		}
		if ( null != button )
		{
			button.isEnabled = false;
		}
	}
	
	private void OnFBLogOut()
	{
		if ( null == this ) // Object already destroyed it can still be called here due to Unity Telegram system
		{
			return;
		}
		if ( null != button )
		{
			button.isEnabled = true;
		}
	}
		
	public void OnButtonPressed()
	{
		if ( null != m_inputField )
		{
			// The first press shows the field; a press while it is showing submits, and Submit
			// hides the field again.
			if ( !m_inputField.gameObject.activeSelf )
			{
				m_inputField.gameObject.SetActive (true);
			}
			else
			{
				m_inputField.Submit ();
			}
		}
	}
}
