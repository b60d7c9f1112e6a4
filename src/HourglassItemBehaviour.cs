/*
 * Slows game time and enlarges the player for the length of an item effect, then eases everything
 * back. OnEnable captures the current gameplay speed and camera pose. OnEffectStart and
 * OnEffectStop then drive four tweeners in opposite directions. On each step, the tweeners' update
 * callbacks write the time scale, speed, player scale and camera pose. Invincibility set on enable
 * is cleared only when the return scale tween ends, and speed is reset to the captured value at
 * the same point.
 */
using UnityEngine;

public class HourglassItemBehaviour : ItemBehaviour {

    FloatTweener m_timeTweener;
    Vector3Tweener m_cameraPositionTweener;
    QuaternionTweener m_cameraRotationTweener;
    Vector3Tweener m_scaleTweener;

    [SerializeField]
    float m_slomoScale = 0.25f;

    [SerializeField]
    float m_playerScale = 3;

    [SerializeField]
    Vector3 m_cameraTweenPosition = Vector3.zero;

    [SerializeField]
    Vector3 m_cameraTweenRotation = Vector3.zero;

    [SerializeField]
    float m_tweenTime = 0.85f;

    float m_defaultSpeed = 1;
    Vector3 m_tweenTarget = Vector3.one;
    Quaternion m_rotationTweenTarget = Quaternion.identity;

    Vector3 m_defaultCameraPosition = Vector3.one;
    Quaternion m_defaultCameraRotation = Quaternion.identity;

    /// <summary>
    /// Each tweener is added to this GameObject on first access, and its update handler is attached
    /// once. Keeping a field per role matters because two Vector3Tweener components share the
    /// object, so a GetComponent lookup could not tell them apart.
    /// </summary>
    FloatTweener timeTweener {
        get {
            if(null==m_timeTweener) {
                m_timeTweener = gameObject.AddComponent<FloatTweener>();
                m_timeTweener.onTweenUpdate += OnSlomoTweenUpdate;
            }

            return m_timeTweener;
        }
    }

    Vector3Tweener scaleTweener {
        get {
            if(null==m_scaleTweener) {
                m_scaleTweener = gameObject.AddComponent<Vector3Tweener>();
                m_scaleTweener.onTweenUpdate += OnScaleTweenUpdate;
            }

            return m_scaleTweener;
        }
    }

    Vector3Tweener cameraPositionTweener {
        get {
            if(null==m_cameraPositionTweener) {
                m_cameraPositionTweener = gameObject.AddComponent<Vector3Tweener>();
                m_cameraPositionTweener.onTweenUpdate += OnCameraPositionUpdate;
            }

            return m_cameraPositionTweener;
        }
    }

    QuaternionTweener cameraRotationTweener {
        get {
            if(null==m_cameraRotationTweener) {
                m_cameraRotationTweener = gameObject.AddComponent<QuaternionTweener>();
                m_cameraRotationTweener.onTweenUpdate += OnCameraRotationUpdate;
            }

            return m_cameraRotationTweener;
        }
    }


    protected override void OnEnable () {
        base.OnEnable ();

        // With a scale of zero or less the rest of this setup is skipped, so speed, scale target,
        // invincibility and camera defaults keep their initial field values.
        if(m_slomoScale<=0) {
            Debug.LogWarning("Slo-mo scale cannot be less than or equal to zero.");
            return;
        }

        if(null!=GamePlayAttribute.instance) {
            m_defaultSpeed = GamePlayAttribute.instance.speed;
        }
            
        m_tweenTarget.x = m_tweenTarget.y = m_tweenTarget.z = m_playerScale;

        if(null!=m_player) {
            m_player.isInvincible = true;

            m_defaultCameraPosition = m_player.cameraRoot.localPosition;
            m_defaultCameraRotation = m_player.cameraRoot.localRotation;

            m_rotationTweenTarget = Quaternion.Euler(m_cameraTweenRotation);
        }
    }

    protected override void OnEffectStart () {
        base.OnEffectStart ();

        timeTweener.Tween(1, m_slomoScale, m_tweenTime, true);
        scaleTweener.Tween(Vector3.one, m_tweenTarget, m_tweenTime, true);
        cameraPositionTweener.Tween(m_defaultCameraPosition, m_cameraTweenPosition, m_tweenTime, true);
        cameraRotationTweener.Tween(m_defaultCameraRotation, m_rotationTweenTarget, m_tweenTime, true);
    }

    protected override void OnEffectStop () {
        base.OnEffectStop ();

        timeTweener.Tween(m_slomoScale, 1, m_tweenTime, true);
        // The scale tween back runs 0.5 longer than the other tweens, for example 1.35 against
        // 0.85 with the default tween time. Its end handler then clears invincibility and restores
        // speed.
        scaleTweener.Tween(m_tweenTarget, Vector3.one, m_tweenTime+0.5f, true);
        // OnScaleTweenEnd unsubscribes itself when it runs, so the subscription made here lasts
        // for one tween end.
        scaleTweener.onTweenEnd += OnScaleTweenEnd;

        cameraPositionTweener.Tween(m_cameraTweenPosition, m_defaultCameraPosition, m_tweenTime, true);
        cameraRotationTweener.Tween(m_rotationTweenTarget, m_defaultCameraRotation, m_tweenTime, true);
    }

    protected void OnSlomoTweenUpdate(float _value) {
        Time.timeScale = _value;
        // Speed scales inversely to the time scale. With a captured speed of 10 and a tween value
        // of 0.25, speed becomes 40; at value 1 it is back to 10.
        GamePlayAttribute.instance.speed = m_defaultSpeed * (1/_value);
    }

    protected void OnScaleTweenUpdate(Vector3 _value) {
        if(null!=m_player) {
            m_player.transform.localScale = _value;
        }
    }

    protected void OnCameraPositionUpdate(Vector3 _value) {
        if(null!=m_player) {
            m_player.cameraRoot.localPosition = _value;
        }
    }

    protected void OnCameraRotationUpdate(Quaternion _value) {
        if(null!=m_player) {
            m_player.cameraRoot.localRotation = _value;
        }
    }

    protected void OnScaleTweenEnd() {
        if(null!=m_player) {
            m_player.isInvincible = false;
        }
        // Removing the handler pairs with the subscription in OnEffectStop, so later tweens on
        // this tweener do not repeat the reset.
        scaleTweener.onTweenEnd -= OnScaleTweenEnd;
    
        if(null!=GamePlayAttribute.instance) {
            GamePlayAttribute.instance.speed = m_defaultSpeed;
        }
    }
}
