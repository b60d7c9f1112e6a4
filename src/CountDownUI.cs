/*
 * Shows a whole-second countdown on a label by re-arming a one-second Timer per tick; each Timer
 * finish runs UpdateTick, which decrements the count and either shows the next number or ends the
 * countdown and invokes onFinishCountDown.
 */
using UnityEngine;
using System.Collections;
using ZenvaVio;

[RequireComponent(typeof(Timer))]
public class CountDownUI : GamePlayUI
{
	[SerializeField] protected UILabel m_counter;

	[SerializeField] protected bool m_realTime = false;

	protected int m_time;
	
	private Timer m_timer;

	protected Timer timer 
	{
		get
		{
			if (null == m_timer)
			{
				// The Timer is fetched and UpdateTick subscribed only on first access, so the
				// handler is attached once.
				m_timer = gameObject.GetComponent<Timer>();
				m_timer.onFinishCallback += UpdateTick;
			}
			
			return m_timer;
		}
	}

	private void Start()
	{
		if (0 == timer.counter && null != m_counter)
		{
			m_counter.gameObject.SetActive(false);
		}
	}

	public virtual void CountDown(int _time)
	{
		if (null == m_counter)
		{
			return;
		}

		m_counter.gameObject.SetActive(true);
		timer.CountDown(1.0f, m_realTime);

		m_time = _time;
		m_counter.text = _time.ToString();
		
		UITweener tweener = m_counter.gameObject.GetComponent<UITweener>();
		if (null != tweener)
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	
		SoundPlayer.PlaySfx(SoundFx.COUNT_DOWN_ONESHOT);
	}

	public virtual void CountDown(int _time, float _delay)
	{
		if (null == m_counter)
		{
			return;
		}

		m_counter.gameObject.SetActive(true);
		StartCoroutine(Delay(_time, _delay));
	}

	protected virtual void OnCountDownFinish()
	{
		if (null != m_counter)
		{
			m_counter.gameObject.SetActive(false);
		}
	
		if (null != onFinishCountDown)
		{
			onFinishCountDown();
		}
	}

	private IEnumerator Delay(int _time, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		CountDown(_time);
	}

	public System.Action onFinishCountDown;
	
	protected void UpdateTick()
	{
		// Trace for CountDown(3): the label reads 3, 2, 1, and the third tick reaches 0 and
		// finishes; CountDown(0) still shows 0 for one second.
		--m_time;
		
		if (m_time <= 0)
		{
			OnCountDownFinish();
		}
		else
		{
			CountDown(m_time);
		}		
	}
}
