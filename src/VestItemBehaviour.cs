/*
 * While active, this makes the player invincible and gives them the vest texture, a shield effect
 * and a glow. On disable it restores invincibility and texture, stops the shield and destroys the
 * glow.
 */
using UnityEngine;
public class VestItemBehaviour : ItemBehaviour 
{
	[SerializeField]
	private Texture 			m_vestTexture;
	[SerializeField]
	private ShieldEffect		m_shieldEffectPrefab;
	[SerializeField]
	private ParticleAttachment	m_glowFxPrefab;
	private ShieldEffect		m_shieldEffect;
	private ParticleAttachment	m_glowFx;
		
	protected override void OnEnable() {
		base.OnEnable();
		if(null != m_player) 
		{
			m_player.isInvincible = true;
			m_player.ChangeTexture(m_vestTexture);
		}
		else 
		{
			// Without a player, no effects are created.
			return ;
		}

		if(null != m_shieldEffectPrefab) 
		{
			m_shieldEffect = (ShieldEffect)Instantiate(m_shieldEffectPrefab);
			m_shieldEffect.cachedTransform.parent = m_player.cachedTransform;
			m_shieldEffect.cachedTransform.localPosition = Vector3.zero;
		}
		
		if(null != m_glowFxPrefab) 
		{
			m_glowFx = (ParticleAttachment)Instantiate(m_glowFxPrefab);
			m_glowFx.root = m_player.cachedTransform;
		}
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		if(null != m_player) 
		{
			m_player.isInvincible = false;
			// The player's default texture is put back, not whatever texture was shown before.
			m_player.ChangeTexture(m_player.defaultTexture);
		}
		
		if(null != m_shieldEffect) 
		{
			// The shield is stopped rather than destroyed here; only the reference is dropped.
			m_shieldEffect.Stop();
			m_shieldEffect = null;
		}
		
		if(null != m_glowFx) 
		{
			Destroy(m_glowFx.gameObject);
		}		
	}	
	
	// Keeps the player invincible while the item is active, even if
	// another component resets the flag
	private void Update() {
		if(!m_player.isInvincible) {
			m_player.isInvincible = true;
		}
	}
}
