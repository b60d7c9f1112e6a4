/*
 * Flies the player as a rocket for a set distance rather than a set time. OnEnable switches
 * transport, makes the player invincible, raises speed and the distance multiplier, and saves
 * values it overrides. The overriding OnItemCollected coroutine turns the item's effectDuration
 * into an estimated flight time and advances the score distance along it, while Update eases
 * camera follow and ascent speed as the player climbs. OnDisable lands the player, restores
 * overridden values and, while play continues, keeps invincibility and a shield effect up on
 * timers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenvaVio;

public class RocketItemBehaviour : ItemBehaviour {

    [SerializeField]
    ParticleSystem m_effectPrefab;

    [SerializeField]
    float m_gliderSpeed = 20;

    [SerializeField]
    float m_landingInvincibleTime = 3;

    [SerializeField]
    float m_shieldTime = 2.2f;

    [SerializeField]
    float m_finalAscendSpeed = 4;

    [SerializeField]
    float m_cameraEaseOutTarget = 4;

    [SerializeField]
    float m_cameraEaseOutStart = 0.7f;

    [SerializeField]
    float m_distanceMultiplier = 10;

    [SerializeField]
    ShieldEffect m_invincibleEffectPrefab;

    GamePlayAttribute m_gameData;
    ParticleSystem m_effect;
    ShieldEffect m_invincibleEffect;

    float m_cameraEaseOutHeight;
    float m_cameraEaseOutDist;
    float m_ascendHeight;
    float m_defaultDistanceMultiplier = 1;
    float m_defaultAscendSpeed;
    float m_defaultCameraTweenY;

    CameraFollow m_gamePlayCamera;

    protected override void OnEnable () {
        if(null!=m_player) {
            m_player.transportType = Player.TransportType.Rocket;

            m_player.TakeOff();

            m_player.isInvincible = true;

            if(null!=m_effectPrefab) {
                m_effect = Instantiate(m_effectPrefab) as ParticleSystem;

                m_effect.transform.AttachTo(m_player.cachedTransform, TransformAttachMode.RETAIN_GLOBAL_ROTATION);
                // Vector3.back * -1.3 points forward, so the effect sits at (0, -0.4, 1.3) from
                // the player.
                m_effect.transform.localPosition = Vector3.back * -1.3f + Vector3.down *0.4f;
            }

            m_gameData = GamePlayAttribute.instance;
            if(null!=m_gameData) {
                m_gameData.speed = m_gliderSpeed;
                m_defaultAscendSpeed = m_gameData.ascendingSpeed;
                m_ascendHeight = m_gameData.ascendHeight;

                // Example: with ascendHeight 20 and m_cameraEaseOutStart 0.7, easing starts at
                // height 14 and spans the last 6 units up to 20.
                m_cameraEaseOutHeight = m_cameraEaseOutStart * m_ascendHeight ;
                m_cameraEaseOutDist = m_ascendHeight - m_cameraEaseOutHeight ;

                m_gamePlayCamera = GamePlayCamera.instance.cameraFollow;

                m_defaultDistanceMultiplier = m_gameData.distanceMultiplier;
                m_gameData.distanceMultiplier = m_distanceMultiplier;
                if(null!=m_gamePlayCamera) {
                    // Only the y interpolation speed is saved, since Update and OnDisable change
                    // only that component.
                    m_defaultCameraTweenY = m_gamePlayCamera.translationInterpolationSpeed.y;
                }
            }

            if(null!=SoundManager.instance) {
                SoundManager.instance.PlaySfx(SoundFx.GLIDE);
            }
        }
    }

    protected override void OnDisable () {
        base.OnDisable();

        if(null!=m_player) {
            m_player.Landing();
        }

        if(null!=m_effect) {
            Destroy(m_effect.gameObject);
        }

        if(null!=m_gameData) {
            // Speed returns to starterSpeed, not to the speed held before the rocket.
            m_gameData.speed = m_gameData.starterSpeed;
            m_gameData.ascendingSpeed = m_defaultAscendSpeed;
            m_gameData.distanceMultiplier = m_defaultDistanceMultiplier;

            Timer t_timer = null;

            // Landing invincibility and the shield are set up only while the game is in the PLAY
            // state.
            if(GamePlayAttribute.GameState.PLAY == m_gameData.gameState) {
                t_timer = Timer.GetTimer("Invincible Timer");
                t_timer.onFinishCallback += OnInvincibleTimeEnd;
                t_timer.CountDown(m_landingInvincibleTime);

                if(null!=m_invincibleEffectPrefab) {
                    m_invincibleEffect = Instantiate(m_invincibleEffectPrefab) as ShieldEffect;
                    m_invincibleEffect.transform.AttachTo(m_player.cachedTransform, TransformAttachMode.RETAIN_LOCAL_TRANSFORM);

                    Blink t_fxBlink = m_invincibleEffect.gameObject.GetComponentInChildren<Blink>();
                    if(null!=t_fxBlink) {
                        // Sets the blink's total play time to the same shield duration the timer
                        // below counts down.
                        t_fxBlink.totalPlayTime = m_shieldTime;
                    }

                    t_timer = Timer.GetTimer("Shield Timer");
                    t_timer.onFinishCallback += OnShieldTimeEnd;
                    t_timer.CountDown(m_shieldTime);
                }
            }
        }

        if(null!=m_gamePlayCamera) {
            Vector3 t_cameraTweenSpeed = m_gamePlayCamera.translationInterpolationSpeed;
            t_cameraTweenSpeed.y = m_defaultCameraTweenY;
            m_gamePlayCamera.translationInterpolationSpeed = t_cameraTweenSpeed;
        }

        if(null!=SoundManager.instance) {
            SoundManager.instance.StopSfx(SoundFx.GLIDE);
        }
    }

    protected override IEnumerator OnItemCollected() {
        if(m_itemData == null || null==PlayerScore.instance) {
            yield break;
        }

        // Here effectDuration is a distance. Example: 1000 with glider speed 20 and multiplier 10
        // gives 1000 / 200 = 5 seconds.
        float t_rocketDistance = m_itemData.effectDuration;
        float t_estimatedDuration = t_rocketDistance / (m_gliderSpeed*m_distanceMultiplier);
        Debug.Log("Rocket estimated duration = "+t_estimatedDuration);

        if(null!=onEffectStart) {
			onEffectStart(m_itemData, t_estimatedDuration);
        }

        // Clamping keeps the warning within the flight, so the almost-stop point (estimate minus
        // warning) is never negative.
        m_warningTime = Mathf.Clamp(m_warningTime, 0, t_estimatedDuration);

        float t_startTime = Time.time;
        float t_startWarningTime = t_estimatedDuration - m_warningTime;

        float t_startDistance = PlayerScore.instance.distance;
        float t_finalDistance = t_startDistance + t_rocketDistance;

        float t;
        if(0 < m_warningTime) {
            // Both loops map elapsed scaled time to a fraction of the flight and lerp the score
            // distance. The second loop continues where the first stopped, from the same start
            // time.
            while(t_startTime + t_startWarningTime > Time.time) {
                t = (Time.time - t_startTime)/t_estimatedDuration;
                PlayerScore.instance.distance = Mathf.Lerp(t_startDistance, t_finalDistance, t);

                yield return null;
            }

            if(null!=onEffectAlmostStop) {
                onEffectAlmostStop(m_itemData);
            }
        }

        while(t_startTime + t_estimatedDuration > Time.time) {
            t = (Time.time - t_startTime)/t_estimatedDuration;
            PlayerScore.instance.distance = Mathf.Lerp(t_startDistance, t_finalDistance, t);

            yield return null;
        }

        // This sets the distance exactly to the target, since the loop's last frame stops short of
        // t = 1.
        PlayerScore.instance.distance = t_finalDistance;

        // Disabling runs OnDisable's landing and restoration before listeners hear the stop event,
        // which is raised directly rather than through OnEffectStop.
        enabled = false;

        if(null!=onEffectStop) {
            onEffectStop(m_itemData);
        }
    }

    protected void OnShieldTimeEnd() {
        if(null!=m_invincibleEffect) {
            m_invincibleEffect.Stop();
        }
    }

    protected void OnInvincibleTimeEnd() {
        m_player.isInvincible = false;
    }

    void Update() {
        if(null==m_gamePlayCamera || null==m_player) {
            return;
        }

        // Example with easing from 14 over 6 units: at height 17, t = 0.5. Below 14 it is 0, and
        // Mathf.Lerp clamps values above 1, so the targets are reached fully at 20 or higher.
        float t = Mathf.Max(0, 
                            (m_player.cachedTransform.position.y-m_cameraEaseOutHeight) /
                            (m_cameraEaseOutDist));

        float t_cameraTargetY = Mathf.Lerp(m_defaultCameraTweenY, m_cameraEaseOutTarget, t);
        Vector3 t_cameraTweenSpeed = m_gamePlayCamera.translationInterpolationSpeed;
        t_cameraTweenSpeed.y = t_cameraTargetY;
        m_gamePlayCamera.translationInterpolationSpeed = t_cameraTweenSpeed;

        // Ascent speed eases from the saved value toward m_finalAscendSpeed using the same t.
        float t_ascendingSpeed = Mathf.Lerp(m_defaultAscendSpeed, m_finalAscendSpeed, t);
        m_gameData.ascendingSpeed = t_ascendingSpeed;
    }
}
