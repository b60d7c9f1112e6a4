/*
 * Stops time while a countdown runs before play resumes, then sets timeScale back to 1 and
 * broadcasts COUNTDOWN_END when it finishes. A COUNTDOWN_START message starts it while the
 * component is enabled, and so does a state change from PAUSE to NONE. Any other state change
 * hides the counter.
 */
using UnityEngine;

[RequireComponent(typeof(ZenvaVio.Timer))]
public class ReplayCountDown : CountDownUI 
{
	[SerializeField] protected int m_countDownTime = 3;
	
	public int countDownTime {
		get { return m_countDownTime; }
	}
	
	void OnEnable()
	{
		ZenvaVio.Messenger<int>.Register(GameController.COUNTDOWN_START, this.CountDown);
	}

	void OnDisable()
	{
		ZenvaVio.Messenger<int>.Unregister(GameController.COUNTDOWN_START, this.CountDown);
	}
	
	public override void CountDown (int _time)
	{
		Time.timeScale = 0.0f;
		base.CountDown (_time);
	}
	
	public override void CountDown (int _time, float _delay)
	{
		Time.timeScale = 0.0f;
		base.CountDown (_time, _delay);
	}
	
	protected override void OnCountDownFinish ()
	{
		base.OnCountDownFinish ();
		Time.timeScale = 1.0f;
		ZenvaVio.Messenger.Invoke(GameController.COUNTDOWN_END);
	}
	
	protected override void OnGameStateChange (GamePlayAttribute.GameState _prev, GamePlayAttribute.GameState _next)
	{
		if(null == m_counter)
			return;
		
		if(_prev == GamePlayAttribute.GameState.PAUSE && _next == GamePlayAttribute.GameState.NONE) {
			CountDown(countDownTime);
		} else if(null != m_counter) {
			m_counter.gameObject.SetActive(false);
		}
	}
}
