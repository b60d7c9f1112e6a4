/*
 * Doubles the mango multiplier and shows a particle effect on the player while enabled. On disable
 * it halves the multiplier and destroys the effect.
 */
using UnityEngine;

public class Mango2XItemBehaviour : ItemBehaviour {
    [SerializeField]
    ParticleSystem m_effectPrefab;

    ParticleSystem m_fx;

    protected override void OnEnable() {
        base.OnEnable();

        if(null!=GamePlayAttribute.instance) {
            GamePlayAttribute.instance.mangoMultiplier *= 2;
        }

        if(null!=m_player && m_effectPrefab!=null) {
            m_fx = Instantiate(m_effectPrefab) as ParticleSystem;

            // The prefab's own world position and rotation are reused as its offset from the
            // player after parenting.
            Vector3 t_localPosition = m_fx.transform.position;
            Quaternion t_localRotation = m_fx.transform.rotation;

            m_fx.transform.parent = m_player.cachedTransform;
            m_fx.transform.localPosition = t_localPosition;
            m_fx.transform.localRotation = t_localRotation;
        }
    }

    protected override void OnDisable() {
        base.OnDisable();

        if(null!=GamePlayAttribute.instance) {
            // Halving undoes one doubling, so overlapping effects take 1 to 4 and back to 1.
            GamePlayAttribute.instance.mangoMultiplier /= 2;
        }

        if(null!=m_fx) {
            Destroy(m_fx.gameObject);
        }
    }

}
