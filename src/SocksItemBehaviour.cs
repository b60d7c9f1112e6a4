/*
 * While active, this multiplies the distance multiplier by m_bonus, enables the player's socks and
 * attaches an optional shining effect. On disable it restores the saved multiplier, turns the
 * socks off and destroys the effect.
 */
using UnityEngine;
public class SocksItemBehaviour : ItemBehaviour 
{
	[SerializeField]
	private ParticleSystem	m_shiningFxPrefab;
	private ParticleSystem	m_shiningFx;
	private float			m_defaultMultiplier;
    // how much the distance multiplier is boosted while the item is active
    [SerializeField]
    private float           m_bonus = 5;

	protected override void OnEnable() {
		base.OnEnable();
		
		if(null != GamePlayAttribute.instance) {
			// The old value is saved so OnDisable can restore it; with a bonus of 5, a multiplier
			// of 1 becomes 5.
			m_defaultMultiplier = GamePlayAttribute.instance.distanceMultiplier;
			GamePlayAttribute.instance.distanceMultiplier *= m_bonus;
		}
		
		if( null != m_player && null != m_player.socks) {
			m_player.socks.enabled = true;
			if( null != m_shiningFxPrefab ) {
				m_shiningFx = (ParticleSystem)Instantiate(m_shiningFxPrefab);
				
				// The prefab's world position becomes the effect's local offset from the player.
				Vector3 localPosition = m_shiningFx.transform.position;
				Quaternion rotation = m_shiningFx.transform.rotation;
				
				m_shiningFx.transform.parent = m_player.cachedTransform;
				m_shiningFx.transform.localPosition = localPosition;
				m_shiningFx.transform.rotation = rotation;
			}
		}
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		
		// A saved value of zero is treated as nothing saved, and the multiplier is left as it is.
		if(null != GamePlayAttribute.instance && m_defaultMultiplier != 0){
			GamePlayAttribute.instance.distanceMultiplier = m_defaultMultiplier;	
		}
		
		if(null != m_player && null != m_player.socks) {
			m_player.socks.enabled = false;
		}
		
		if(null != m_shiningFx) {
			Destroy(m_shiningFx.gameObject);
		}
	}
}
