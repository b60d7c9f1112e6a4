using UnityEngine;
using ZenvaVio;

public class HomableObject : CustomBehaviour
{
	private Homing
		m_homingScript;

	// Use this for initialization
	void Awake () {
		m_homingScript = gameObject.GetComponent<Homing>();
		if( null != m_homingScript ) 
		{
			// Homing starts off and is turned on toward the player when the player's trigger is entered.
			m_homingScript.enabled = false;
		}
	}
	
	void OnTriggerEnter (Collider _other) {
		if( null == m_homingScript ) 
		{
			return ;	
		}
		
		if( _other.gameObject.tag == Global.PLAYER_TAG ) 
		{
			m_homingScript.target = _other.transform;
			m_homingScript.enabled = true;
		}
	}
}
