/*
 * Countdown component that is idle while disabled: CountDown sets limit and counter and enables
 * it, Update subtracts scaled or real time each frame, and once the clamped counter reaches zero
 * it disables itself, runs onFinishCallback and, for GetTimer instances, destroys its GameObject.
 * Stop passes the remaining time to onStopCallback before zeroing it, and Pause toggles enabled.
 */
using UnityEngine;

namespace ZenvaVio
{
	public class Timer : CustomBehaviour
	{
		public System.Action onFinishCallback;
		public System.Action<float> onStopCallback;

		float m_counter = 0;
		float m_prevTime;
		bool m_realtime = false;
		bool m_destroyOnFinish = false;

		public float counter
		{
			get {
				return m_counter;
			}
			set {
				// Clamping to [0, limit] lets Update test for exactly zero: a counter of 0.01
				// minus a 0.02 frame clamps to 0.
				m_counter = Mathf.Clamp(value, 0, limit);
			}
		}

		public float normalizedTime
		{
			get {
				float timer = 0;
				if(limit > 0) {
					// Fraction elapsed: a limit of 4 with 1 left gives 0.75.
					timer = (limit - counter) / limit;
				}
				return timer;
			}
		}

		public float reverseNormalizedTime
		{
			get {
				return 1 - normalizedTime;
			}
		}

		public float limit { get; private set; }

		public float deltaTime { get; private set; }

		void Awake ()
		{
			enabled = false;
		}
		
		void OnEnable()
		{
			// Resetting the reference on enable keeps paused time out of the first real-time
			// delta; CountDown sets m_realtime before enabling so this check sees the new mode.
			if(m_realtime) {
				m_prevTime = Time.realtimeSinceStartup;
			}
		}

		public void CountDown(float _seconds)
		{
			CountDown(_seconds, false);
		}

		public void CountDown(float _seconds, bool _realtime)
		{
			// Non-positive durations leave the timer unchanged.
			if(_seconds <= 0) {
				return;
			}
			counter = limit = _seconds;
			m_realtime = _realtime;
			enabled = true;
		}

		public void Stop()
		{
			enabled = false;
			if(onStopCallback != null) {
				onStopCallback(counter);
			}
			counter = 0;
		}

		public void Pause(bool _pause)
		{
			enabled = !_pause;
		}

		void Update ()
		{
			if (m_realtime) {
				deltaTime = Time.realtimeSinceStartup - m_prevTime;
			} else {
				deltaTime = Time.deltaTime;
			}
			counter -= deltaTime;
			m_prevTime = Time.realtimeSinceStartup;
			if (counter == 0) {
				enabled = false;
				if(onFinishCallback != null) {
					onFinishCallback();
				}
				if(m_destroyOnFinish) {
					Destroy(gameObject);
				}
			}
		}

		public static Timer GetTimer(string _name)
		{
			GameObject timerObj = new GameObject(_name);
			Timer timer = timerObj.AddComponent<Timer>();
			timer.m_destroyOnFinish = true;
			return timer;
		}
	}
}
