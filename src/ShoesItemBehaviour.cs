/*
 * Grants double jump and a higher jump speed while enabled, turns on the player's shoes and shoe
 * magnet collider, and attaches visual effects. OnDisable reverts these.
 */
using UnityEngine;

public class ShoesItemBehaviour : ItemBehaviour {
    
    [SerializeField]
    GameObject m_effectPrefab;

    [SerializeField]
    float m_jumpSpeed = 10;

    [SerializeField]
    ParticleAttachment m_glowFxPrefab;

    GameObject m_effect;
    ParticleAttachment m_glowFx;

    float m_prevJumpSpeed;

    protected override void OnEnable() {
        base.OnEnable();

        GamePlayAttribute t_gameData = GamePlayAttribute.instance;
        if(null!=t_gameData) {
            t_gameData.canDoubleJump = true;
            m_prevJumpSpeed = t_gameData.jumpSpeed;
            t_gameData.jumpSpeed = m_jumpSpeed;
        }

        // When the shoes or their collider are missing, setup stops before any effect is spawned,
        // though the jump changes above stay in place.
        if(null!=m_player && null!=m_player.shoes && null!=m_player.shoeMagnetCollision) {
            m_player.shoes.enabled = true;
            m_player.shoeMagnetCollision.enabled = true;
        } else {
            return;
        }

        if(null!=m_effectPrefab) {
            m_effect = Instantiate(m_effectPrefab) as GameObject;

            // The prefab's own position is treated as an offset from the player: it is added to
            // the player's position and kept in world space after parenting.
            Vector3 t_localPosition = m_effect.transform.position + m_player.cachedTransform.position;

            m_effect.transform.parent = m_player.cachedTransform;

            m_effect.transform.position = t_localPosition;
        }

        if(null!=m_glowFxPrefab) {
            m_glowFx = Instantiate(m_glowFxPrefab) as ParticleAttachment;
    
            m_glowFx.root = m_player.cachedTransform;
        }
    }
    
    protected override void OnDisable() {
        base.OnDisable();

        GamePlayAttribute t_gameData = GamePlayAttribute.instance;
        if(null!=t_gameData) {
            t_gameData.canDoubleJump = false;
            // The saved jump speed is restored only if it is positive. A zero, as when game data
            // was absent on enable, leaves the current speed.
            t_gameData.jumpSpeed = m_prevJumpSpeed>0 ? m_prevJumpSpeed : t_gameData.jumpSpeed;
        }

        if(null!=m_player && null!=m_player.shoes && null!=m_player.shoeMagnetCollision) {
            m_player.shoes.enabled = false;
            m_player.shoeMagnetCollision.enabled = false;
        }

        if(null!=m_effect) {
            Destroy(m_effect);
        }

        if(null!=m_glowFx) {
            Destroy(m_glowFx.gameObject);
        }
    }

}
