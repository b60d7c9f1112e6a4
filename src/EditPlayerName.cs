/*
 * Edits and stores the player's display name through a UIInput on the same object. Handlers are
 * added in Awake and removed in OnDestroy, so they keep firing while the object is inactive. Start
 * waits for the persistent data and localization singletons, fills in the label text and font, and
 * then hides the object. Each later enable selects the field, and losing selection or Submit
 * writes the trimmed name back and saves it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof(UIInput) )]
public class EditPlayerName : MonoBehaviour
{
	private UIInput m_textField;

	private void Awake()
	{
		ZenvaVio.Messenger.Register( "fb_login", OnFBLogin );
		ZenvaVio.Messenger<Option.Language>.Register( Option.LANGUAGE_CHANGE_EVENT, OnLanguageChange );
	}

	private void OnDestroy()
	{
		ZenvaVio.Messenger.Unregister( "fb_login", OnFBLogin );
		ZenvaVio.Messenger<Option.Language>.Unregister( Option.LANGUAGE_CHANGE_EVENT, OnLanguageChange );
	}

	private IEnumerator Start()
	{
		while ( null == PlayerPersistantData.instance )
		{
			yield return null;
		}
		
		while ( null == Localization.instance )
		{
			yield return null;
		}
		
		m_textField = gameObject.GetComponent<UIInput>();
		m_textField.label.text = PlayerPersistantData.instance.data.name;
		m_textField.label.trueTypeFont = Localization.instance.currentLanguageFont;
		
		m_textField.gameObject.SetActive( false );
	}

	private void OnEnable()
	{
		// The first OnEnable runs before Start has cached the field, so nothing is selected then.
		if ( null == m_textField )
		{
			return;
		}

		m_textField.isSelected = true;
	}

	private void OnFBLogin()
	{
		if ( null != PlayerPersistantData.instance )
		{
			SetName( PlayerPersistantData.instance.data.name );
		}
	}
	
	private void OnLanguageChange( Option.Language _lang )
	{
		if ( null == m_textField )
		{
			return;
		}
		
		m_textField.label.trueTypeFont = Localization.instance.currentLanguageFont;
	}

	public void SetName( string _name )
	{
		if ( null == m_textField )
		{
			return;
		}
		char[] trimCharacters = { ' ', '\t', '\n', '\r' };
		string name = _name.Trim(trimCharacters);
		// An all-whitespace entry such as "  \t" trims to empty, so the stored name is kept and
		// the label below reverts to it.
		if ( ! string.IsNullOrEmpty (name ) )
		{
			PlayerPersistantData.instance.data.name = name;
			// Keeps the social record's name equal to the player name, as SytemInit does.
			PlayerPersistantData.instance.socialData.player.Name = name;
			PlayerPersistantData.instance.Save();
		}
		m_textField.label.text = PlayerPersistantData.instance.data.name;
		m_textField.Submit();
	}
	
	protected void OnSelect( bool isSelected )
	{
		if ( ! isSelected )
		{
			Submit();
		}
	}
	
	public void Submit()
	{
		this.gameObject.SetActive( false );
		SetName(m_textField.label.text);
		
	}
}
