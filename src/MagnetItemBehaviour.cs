/*
 * Turns on the player's magnet and magnet collider, attaches a spiral particle effect to the
 * magnet, and swaps the running animation while the effect is active. OnDisable undoes each of
 * these changes.
 */
using UnityEngine;

public class MagnetItemBehaviour : ItemBehaviour {

    [SerializeField]
    ParticleSystem m_spiralFxPrefab;

    [SerializeField]
    AnimationSet m_magnetRunningAnimation;

    ParticleSystem m_spiralFx;
    AnimationSet m_defaultRunningAnimation;

    protected override void OnEnable() {
        base.OnEnable();

        if(null!=m_player && null!=m_player.magnet && null!=m_player.magnetCollision) {
            m_player.magnet.enabled = true;
            m_player.magnetCollision.enabled = true;

            if(null!=m_spiralFxPrefab) {
                // The effect is parented to the magnet and zeroed locally, so it follows the
                // magnet's position and rotation.
                m_spiralFx = Instantiate(m_spiralFxPrefab) as ParticleSystem;
                m_spiralFx.transform.parent = m_player.magnet.transform;
                m_spiralFx.transform.localPosition = Vector3.zero;
                m_spiralFx.transform.localRotation = Quaternion.identity;
            }
        }

        RunningBehaviour runningBehaviour = m_player.gameObject.GetComponent<RunningBehaviour>();
        if(null!=runningBehaviour) {
            // The previous animation is saved so OnDisable can put it back.
            m_defaultRunningAnimation = runningBehaviour.runningAnimation;
            runningBehaviour.runningAnimation = m_magnetRunningAnimation;

            // If the player is currently running, the swapped animation is played at once;
            // otherwise only the stored reference changes.
            if(runningBehaviour.enabled) {
                m_player.animationManager.Play(m_magnetRunningAnimation);
            }
        }
    }
		
    protected override void OnDisable() {
        base.OnDisable();

        if(null!=m_player && null!=m_player.magnet && null!=m_player.magnetCollision) {
            m_player.magnet.enabled = false;
            m_player.magnetCollision.enabled = false;
        }

        // The running animation is restored whether or not the magnet parts exist, as on enable it
        // was swapped regardless.
        if(null!=m_player) {
            RunningBehaviour runningBehaviour = m_player.gameObject.GetComponent<RunningBehaviour>();
            if(null!=runningBehaviour) {
                runningBehaviour.runningAnimation = m_defaultRunningAnimation;

                if(runningBehaviour.enabled) {
                    m_player.animationManager.Play(m_defaultRunningAnimation);
                }
            }
        }

        if(null!=m_spiralFx) {
            // Destroying the GameObject, not just the ParticleSystem component, removes the whole
            // spawned effect.
            Destroy(m_spiralFx.gameObject);
        }
    }

}
