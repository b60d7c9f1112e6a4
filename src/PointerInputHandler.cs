/*
 * Turns pointer state from a subclass into at most one swipe direction per press. InterpretInput
 * polls every pointer: the first held frame records the press position, and later held frames test
 * for a swipe in OnPointerMove. On release, OnPointerUp may report a swipe if none fired yet, and
 * the pointer's state is then cleared. Start builds the per-pointer arrays and squared thresholds,
 * so InterpretInput needs it to have run. Swipe thresholds are fractions of screen width; the
 * move-callback threshold is in raw pointer units.
 */
using UnityEngine;

public abstract class PointerInputHandler : InputHandler
{
	#region Private Member
	private Vector2[]	m_prevPointerPositions;
	private bool[]		m_pointerDown;
	/// <summary>
	/// False once a swipe has fired for the current press, blocking more swipes until release.
	/// </summary>
	private bool[]		m_gestureReady;
	/// <summary>
	/// Time since the press while no swipe has fired, not time spent still.
	/// </summary>
	private float[]		m_stationaryTimes;
	/// <summary>
	/// Squared copies kept in step by the property setters, so checks compare squared lengths with
	/// no square root.
	/// </summary>
	private float		m_swipeDistanceSqr;
	private float		m_maxSwipeDistanceSqr;
	private float		m_minPointerMoveDistanceSqr;
	#endregion

	#region Public Member
	public delegate void PointerEventCallback(int _pointer, Vector2 _pos);
	public PointerEventCallback onPointerDownCallback;
	public PointerEventCallback onPointerUpCallback;
	public PointerEventCallback onPointerMoveCallback;
	#endregion

	#region Property
	[SerializeField]
	private float m_swipeDistance = 0.05f;
	
	[SerializeField]
	private float m_maxSwipeDistance = 0.15f;

	[SerializeField]
	private float m_minPointerMoveDistance = 3f;
	
	[SerializeField]
	private float m_maxStationaryTime = 0.03f;

	[SerializeField]
	private int m_numPointer = 1;
	public int numPointer
	{
		get { return m_numPointer; }
		protected set
		{
			// Reallocates and clears every per-pointer array, dropping any press in progress.
			m_numPointer = value;
			m_prevPointerPositions = new Vector2[value];
			m_pointerDown = new bool[value];
			m_stationaryTimes = new float[value];
			m_gestureReady = new bool[value];
			for (int _i = 0; _i < value; _i++)
			{
				m_prevPointerPositions[_i] = Vector2.zero;
				m_stationaryTimes[_i] = 0f;
				m_pointerDown[_i] = false;
				m_gestureReady[_i] = true;
			}
		}
	}

	[SerializeField]
	private Vector2 m_scales = Vector2.one;

	public float swipeDistance
	{
		get { return m_swipeDistance; }
		private set
		{
			m_swipeDistance = value;
			m_swipeDistanceSqr = value * value;
		}
	}

	public float maxSwipeDistance
	{
		get { return m_maxSwipeDistance; }
		private set
		{
			m_maxSwipeDistance = value;
			m_maxSwipeDistanceSqr = value * value;
		}
	}

	public float minPointerMoveDistance
	{
		get { return m_minPointerMoveDistance; }
		private set
		{
			m_minPointerMoveDistance = value;
			m_minPointerMoveDistanceSqr = value * value;
		}
	}
	#endregion

	#region Abstract Methods
	protected abstract	bool IsPointerDown(int _id);
	protected abstract	bool IsPointerUp(int _id);
	protected abstract	bool IsPointerHeld(int _id);
	protected abstract	Vector2 GetPointerPosition(int _id);
	#endregion

	#region Non-Abstract Methods
	protected virtual void Start()
	{
		swipeDistance = m_swipeDistance;
		maxSwipeDistance = m_maxSwipeDistance;
		minPointerMoveDistance = m_minPointerMoveDistance;
		numPointer = m_numPointer;
	}

	protected virtual void OnPointerDown(int _id, Vector2 _pos)
	{
		m_prevPointerPositions[_id] = _pos;
		
		m_pointerDown[_id] = true;
		m_stationaryTimes[_id] = 0f;
		m_gestureReady[_id] = true;

		if (onPointerDownCallback != null)
		{
			onPointerDownCallback(_id, _pos);
		}

		Debug.Log(string.Format("[{0}] Pointer Down: {1}", GetType().ToString(), _pos));
	}

	protected virtual InputDirection OnPointerMove(int _id, Vector2 _pos)
	{
		InputDirection _inputDir = InputDirection.NONE;
		if (m_gestureReady[_id] == false)
		{
			return _inputDir;
		}

		m_stationaryTimes[_id] += Time.deltaTime;
		
		// Measured from the press position, which moves do not update, so a swipe is the whole
		// drag since the press.
		Vector2 _dir = _pos - m_prevPointerPositions[_id];
		float _distanceSqr = _dir.sqrMagnitude;

		if (_distanceSqr > m_minPointerMoveDistanceSqr)
		{
			if (onPointerMoveCallback != null)
			{
				onPointerMoveCallback(_id, _pos);
			}

			Debug.Log(string.Format("[{0}] Pointer Move: {1}", GetType().ToString(), _pos));
		}

		// Example: on a 1000-wide screen a drag of 50 gives 0.0025, meeting swipeDistance 0.05
		// squared; 150 meets maxSwipeDistance 0.15 at once, while 50 to 149 waits for
		// maxStationaryTime since the press.
		float _screenDistanceSqr = _dir.sqrMagnitude / (Screen.width * Screen.width);
		if ((_screenDistanceSqr >= m_maxSwipeDistanceSqr) ||
			((m_stationaryTimes[_id] >= m_maxStationaryTime) &&
			(_screenDistanceSqr >= m_swipeDistanceSqr)))
		{
			_inputDir = GetSwipeResult(_dir);
			m_gestureReady[_id] = false;
		}
		
		return _inputDir;
	}

	/// <summary>
	/// A release can still report a swipe of at least swipeDistance if none fired during the drag;
	/// the up callback fires either way.
	/// </summary>
	protected virtual InputDirection OnPointerUp(int _id, Vector2 _pos)
	{
		Vector2 _dir = _pos - m_prevPointerPositions[_id];
		InputDirection _inputDir = InputDirection.NONE;
		if (m_gestureReady[_id])
		{
			float _screenDistanceSqr = _dir.sqrMagnitude / (Screen.width * Screen.width);
			if (_screenDistanceSqr >= m_swipeDistanceSqr)
			{
				_inputDir = GetSwipeResult(_dir);
			}
		}

		if (onPointerUpCallback != null)
		{
			onPointerUpCallback(_id, _pos);
		}

		return _inputDir;
	}

	protected override InputDirection InterpretInput()
	{
		InputDirection	inputDir = InputDirection.NONE;

		for (int _i = 0; _i < m_numPointer; _i++)
		{
			Vector2 _pointerPos = GetPointerPosition(_i);
			InputDirection _pointerDir = InputDirection.NONE;
			
			if (IsPointerHeld(_i))
			{
				if (m_pointerDown[_i] == false)
				{
					OnPointerDown(_i, _pointerPos);
				}
				else
				{
					_pointerDir = OnPointerMove(_i, _pointerPos);	
				}
			}
			else
			{
				if (m_pointerDown[_i])
				{
					_pointerDir = OnPointerUp(_i, _pointerPos);
				}

				// A released or absent pointer is cleared every frame, ready for its next press.
				m_prevPointerPositions[_i] = Vector2.zero;
				m_stationaryTimes[_i] = 0f;
				m_pointerDown[_i] = false;
				m_gestureReady[_i] = true;
			}

			// A pointer without a swipe keeps the direction of a lower one.
			if (_pointerDir != InputDirection.NONE)
			{
				inputDir = _pointerDir;
			}
		}

		return inputDir;
	}

	/// <summary>
	/// Takes a Vector3 so Vector2 arguments convert implicitly; z is dropped again when passed on.
	/// </summary>
	protected InputDirection GetSwipeResult(Vector3 _direction)
	{
		InputDirection swipeResult = EvaluateSwipeDirection(_direction);

		Debug.Log(string.Format("[{0}] Input Evaluated: {1}", GetType().ToString(), swipeResult));

		return swipeResult;
	}
	#endregion

	#region Helper Method
	protected InputDirection EvaluateSwipeDirection(Vector2 _moveVec)
	{
		InputDirection _dir = InputDirection.NONE;
		// The scaled angle is shifted into 0 to 360, and each direction covers 90 degrees centred
		// on its axis. Example: (1, 1) is exactly 45 and gives RIGHT, (0, -1) is 270 and gives
		// DOWN.
		float _angle = Mathf.Atan2(_moveVec.y * m_scales.y, _moveVec.x * m_scales.x) * Mathf.Rad2Deg;
		_angle += (_angle < 0f) ? 360f : 0f;
		
		if ((_angle > 45f) && (_angle <= 135f))
		{
			_dir = InputDirection.UP;
		}
		else if ((_angle > 135f) && (_angle <= 225f))
		{
			_dir = InputDirection.LEFT;
		}
		else if ((_angle > 225f) && (_angle <= 315f))
		{
			_dir = InputDirection.DOWN;
		}
		else
		{
			_dir = InputDirection.RIGHT;
		}
		
		return _dir;
	}
	#endregion
}
