using UnityEngine;
using ZenvaVio;

/// <summary>
/// Handles the debug UI in Game scene
/// </summary>
public class GamePlayDebugInfo : MonoBehaviour
{
	/// <summary>
	/// Current player control state
	/// </summary>
	[SerializeField]
	UILabel m_playerState;
	
	/// <summary>
	/// Shows whether the player can dodge or not
	/// </summary>
	[SerializeField]
	UILabel m_canDodge;

	/// <summary>
	/// Reference to player component
	/// </summary>
	Player m_player;
	
	/// <summary>
	/// Called after all Start() function finished. Fetch player component.
	/// </summary>
	void Start()
	{
		// The player is fetched once. Update assumes it is set from this point on.
		m_player = SingletonBehaviour<GameController>.instance.player;
	}

	/// <summary>
	/// Shows some debugging info of the player
	/// </summary>
	void Update()
	{
		// Both labels are rewritten every frame, even when nothing has changed.
		m_playerState.text	= "Player State: " + m_player.characterData.state;
		m_canDodge.text		= "Can Dodge: " + m_player.canDodge;
	}
}
