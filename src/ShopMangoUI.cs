/*
 * Mirrors the player's currency into a label every frame once the persistent player data exists.
 */
using UnityEngine;
using System.Collections;

public class ShopMangoUI : MonoBehaviour
{
	[SerializeField]
	private UILabel m_mango = null;
	
	private PlayerPersistantData m_playerInfo;
	
	private IEnumerator Start() {
		// Polls once per frame; Update shows nothing until this finishes.
		while (null == PlayerPersistantData.instance) {
			yield return null;
		}
		m_playerInfo = PlayerPersistantData.instance;
	}
	
	private void Update() {
		if (null != m_mango && null != m_playerInfo) {
			m_mango.text = m_playerInfo.data.currency.ToString();
		}
	}
}
