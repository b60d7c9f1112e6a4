/*
 * Buffers directions from a subclass's InterpretInput in a bounded queue and offers each buffered
 * direction to inputReceiverCallback on every update until the callback accepts it or its lifetime
 * runs out. Processing runs in Update, or in FixedUpdate when m_runInFixedUpdate is set, where
 * m_updated limits it to once per rendered frame.
 */
using System.Collections.Generic;

using UnityEngine;

using ZenvaVio;

public abstract class InputHandler : CustomBehaviour {
	public enum InputDirection {
		NONE		= -1,

		LEFT		= 1 << 0,
		RIGHT		= 1 << 1,
		UP			= 1 << 2,
		DOWN		= 1 << 3,
	}

	public delegate bool InputListenerDelegate(InputDirection _inputDirection);

	#region Inner Classes & Structs
	private struct InputStruct {
		public InputDirection	direction;

		public float			lifeTime;
	}
	#endregion

	[SerializeField]
	private bool				m_runInFixedUpdate;
	[SerializeField]
	private float				m_inputLifeTime		= 0.2f;
	[SerializeField]
	private int					m_queueSize			= 4;

	private List<InputStruct>	m_inputQueue;
	private bool				m_updated;

	public InputListenerDelegate inputReceiverCallback { get; set; }

	private void Awake() {
		m_inputQueue = new List<InputStruct>(m_queueSize);
	}

	private void OnEnable() {
		m_inputQueue.Clear();
	}

	private void OnDisable() {
		m_inputQueue.Clear();
	}

	protected abstract InputDirection InterpretInput();

	private void FixedUpdate() {
		/** Ignore when NOT expecting fixed update function is called */
		if(!m_runInFixedUpdate || m_updated) { return; }

		_Update();
	}

	private void Update() {
		/** Ignore when expecting fixed update function is called */
		if(m_runInFixedUpdate) { return; }

		_Update();
	}

	private void _Update() {
		m_updated = true;
		InputDirection direction = InterpretInput();

		/** Store the interpreted input coordinates into the queue */
		if(direction != InputDirection.NONE && m_inputQueue.Count < m_queueSize) {
			InputStruct input = new InputStruct();
			input.direction = direction;
			input.lifeTime = m_inputLifeTime;

			m_inputQueue.Add(input);
		}

		float deltaTime = Time.deltaTime;

		/** Distribute the inputs */
		for(int i = 0; i < m_inputQueue.Count;) {
			InputStruct input = m_inputQueue[i];
			// The lifetime drops before the callback is tried: with a 0.2 s lifetime and 0.05 s
			// frames, an unaccepted input is offered on about five frames before removal.
			input.lifeTime -= deltaTime;

			if(null != inputReceiverCallback && inputReceiverCallback(m_inputQueue[i].direction)) {
				m_inputQueue.RemoveAt(i);
			}
			else if(input.lifeTime < 0) {
				m_inputQueue.RemoveAt(i);
			}
			else {
				// The list indexer returns a copy of the struct, so the reduced lifetime has to be
				// written back.
				m_inputQueue[i] = input;
				++i;
			}
		}
	}

	private void LateUpdate() {
		m_updated = false;
	}
}
