using UnityEngine;

/// <summary>
/// Tweens the whole number shown by the UILabel on its object from one value to another.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TweenNumber : UITweener
{
	public int from;
	public int to;

	UILabel m_label;

	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		if (null == m_label)
		{
			m_label = GetComponent<UILabel>();
		}
		m_label.text = Mathf.RoundToInt(from + (to - from) * _factor).ToString();
	}

	public static TweenNumber Begin(GameObject _go, float _duration, int _from, int _to)
	{
		TweenNumber comp = UITweener.Begin<TweenNumber>(_go, _duration);
		comp.from = _from;
		comp.to = _to;

		if (_duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
