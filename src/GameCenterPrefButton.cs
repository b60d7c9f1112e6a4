/*
 * Shows the button's first-child sprite once a successful "gamecenter_login" message arrives, and
 * on press opens the leaderboard or asks SocialManager to log in.
 */
using UnityEngine;

public class GameCenterPrefButton : MonoBehaviour {

	private static bool	s_gameCenterInitialized = false;

	//  This gets spawned in when gamecenter login successful.	
	void OnGameCenterLogin(bool success)
	{
    	// Unity's overloaded comparison makes this false for a destroyed component, and a failed
    	// login leaves the sprite unchanged.
    	if( success && null != this )
		{
			UpdateButtonState(success);
    	}
	}

	void UpdateButtonState(bool connected)
	{
		Transform spriteTransform = this.transform.GetChild(0);
		if( null == spriteTransform ) return;

	    UISprite gamecenterSprite = spriteTransform.GetComponent<UISprite>();
	    if( null == gamecenterSprite ) return;

		gamecenterSprite.enabled = connected;
	}

	void OnEnable()
	{
     	// Paired with OnDisable so that re-enabling never adds a second handler.
     	ZenvaVio.Messenger<bool>.Register( "gamecenter_login", OnGameCenterLogin );
	}

	void OnDisable()
	{
   		ZenvaVio.Messenger<bool>.Unregister( "gamecenter_login", OnGameCenterLogin );
	}

	void Start()
	{
        // Deactivating here also runs OnDisable, which drops the listener until the object is
        // activated again.
        this.gameObject.SetActive(false);
    }

	public void OnPressed()
	{
		if( Social.localUser.authenticated )
		{
			Social.ShowLeaderboardUI();
			return;
		}

		if( s_gameCenterInitialized )
		{
			return;
		}

		if( (null == ZenvaVio.SingletonBehaviour<SocialManager>.instance) )
		{
			Debug.LogError("SocialManager is missing.");
			return;
		}

		ZenvaVio.SingletonBehaviour<SocialManager>.instance.LoginGameCenter(null);
	}

}
