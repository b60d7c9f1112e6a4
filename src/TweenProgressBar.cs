using UnityEngine;

/// <summary>
/// Tweens the value of the UIProgressBar on its object from one value to another.
/// </summary>
[RequireComponent(typeof(UIProgressBar))]
public class TweenProgressBar : UITweener
{
	public float from;
	public float to;

	UIProgressBar m_bar;

	/// <summary>
	/// True once the last sample has been applied; onFinished runs after that.
	/// </summary>
	public bool isFinished { get; private set; }

	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		if (null == m_bar)
		{
			m_bar = GetComponent<UIProgressBar>();
		}
		m_bar.value = from + (to - from) * _factor;
		isFinished = _isFinished;
	}

	public static TweenProgressBar Begin(GameObject _go, float _duration, float _from, float _to)
	{
		TweenProgressBar comp = UITweener.Begin<TweenProgressBar>(_go, _duration);
		comp.from = _from;
		comp.to = _to;
		comp.isFinished = false;

		if (_duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
