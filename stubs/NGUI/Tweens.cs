// Replacement for NGUI: the tweens (UITweener, TweenAlpha, TweenColor, TweenScale, TweenPosition) and the springs.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a factor from 0 to 1 (or back, when played in reverse) over `duration` seconds after `delay`, in scaled time or,
/// with ignoreTimeScale, in real time. A Once tween stops at the end, disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished is running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool m_started;
	private float m_startTime;
	private float m_factor;
	private float m_direction = 1f;

	public float tweenFactor { get { return m_factor; } }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.FRAME : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!m_started)
		{
			m_started = true;
			m_startTime = time + delay;
		}
		if (time < m_startTime) return;

		m_factor += duration > 0f ? m_direction * delta / duration : m_direction;
		if (style == Style.Loop && (m_factor > 1f || m_factor < 0f)) m_factor -= (float)Math.Floor(m_factor);
		if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
			m_direction = -m_direction;
		}

		if (style == Style.Once && (m_direction > 0f ? m_factor >= 1f : m_factor <= 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = before; }
		}
		else Sample(m_factor, false);
	}

	/// <summary>Applies the eased value at that factor.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val -= Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Plays on from the current factor, toward the end or toward the start.</summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	/// <summary>Goes back to the start of the current direction (the delay counts again).</summary>
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		Sample(m_factor, false);
	}

	/// <summary>Gets or adds the tween on the GameObject and starts it forward, once, from the beginning.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.AddMissingComponent<T>(go);
		comp.m_started = false;
		comp.m_factor = 0f;
		comp.m_direction = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

/// <summary>Tweens the alpha of the widget or panel of its GameObject.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return null != rect ? rect.alpha : 1f; }
		set { UIRect rect = GetComponent<UIRect>(); if (null != rect) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

/// <summary>Tweens the colour of the widget of its GameObject.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get { UIWidget widget = GetComponent<UIWidget>(); return null != widget ? widget.color : Color.white; }
		set { UIWidget widget = GetComponent<UIWidget>(); if (null != widget) widget.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

/// <summary>
/// Springs the local position toward the target in real time, each frame closing a part of the gap that grows with
/// the strength; stops on arrival.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		float t = 1f - (float)Math.Pow(1f - Mathf.Clamp01(0.001f * strength), Time.FRAME * 1000f);
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, t);
		if ((target - transform.localPosition).sqrMagnitude < 0.0001f)
		{
			transform.localPosition = target;
			enabled = false;
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength) { return Begin<SpringPosition>(go, pos, strength); }

	protected static T Begin<T>(GameObject go, Vector3 pos, float strength) where T : SpringPosition
	{
		T sp = NGUITools.AddMissingComponent<T>(go);
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs a panel (here: its local position, as there is no clipping) toward the target.</summary>
public class SpringPanel : SpringPosition
{
	public static new SpringPanel Begin(GameObject go, Vector3 pos, float strength) { return Begin<SpringPanel>(go, pos, strength); }
}
