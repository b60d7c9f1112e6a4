/*
 * Base for value animations: Tween stores the endpoints and enables the component. Update pushes
 * each interpolated value through onTweenUpdate, then disables itself and fires onTweenEnd once
 * the duration passes. Subclasses supply only Lerp.
 */
using UnityEngine;

public abstract class Tweener<T> : MonoBehaviour
{
    public delegate void VoidCallback();
    public delegate void TweenCallback(T _value);

    public VoidCallback onTweenEnd;
    public TweenCallback onTweenUpdate;

    public T intermediateValue
    {
        get
        {
            return m_value;
        }
        protected set
        {
            m_value = value;
            if (onTweenUpdate != null)
                onTweenUpdate(value);
        }
    }

    /// <summary>
    /// Reading this moves the real-time reference, so Update reads it once; unscaled mode keeps
    /// tweens running at time scale 0.
    /// </summary>
    protected float deltaTime
    {
        get
        {
            float t = 0.0f;

            if (m_ignoreTimeScale)
            {
                t = Time.realtimeSinceStartup - m_prevFrameTime;
                m_prevFrameTime = Time.realtimeSinceStartup;
            }
            else
            {
                t = Time.deltaTime;
            }

            return t;
        }
    }

    protected T m_from;
    protected T m_to;
    protected T m_value;
    protected float m_time;
    protected float m_tweenTime;
    protected float m_prevFrameTime;
    protected bool m_ignoreTimeScale = false;

    // Use this for initialization
    private void Awake()
    {
        // Starting disabled keeps Update idle until Tween sets a duration.
        enabled = false;
    }

    public void Tween(T _from, T _to, float _second, bool _ignoreTimeScale = false)
    {
        // A zero or negative duration is rejected, leaving any running tween untouched.
        if (MathUtils.GreaterOrEqual(0.0f, _second))
        {
            Debug.LogWarning("_second cannot be less than or equal to zero.");
            return;
        }

        this.m_ignoreTimeScale = _ignoreTimeScale;
        if (_ignoreTimeScale)
        {
            this.m_prevFrameTime = Time.realtimeSinceStartup;
        }

        this.m_from = _from;
        this.m_to = _to;
        this.m_tweenTime = _second;

        m_time = 0;
        enabled = true;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        m_time += deltaTime;
        // In a 2-second tween, 0.5 seconds in gives t = 0.25; the final t can pass 1, which Lerp
        // clamps.
        intermediateValue = Lerp(m_from, m_to, m_time / m_tweenTime);

        if (m_time >= m_tweenTime)
        {
            enabled = false;
            if (onTweenEnd != null)
                onTweenEnd();
        }
    }

    protected abstract T Lerp(T _from, T _to, float _t);
}
