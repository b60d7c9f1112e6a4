/*
 * Tutorial step that freezes the game when the player touches it and shows an arrow for the
 * required direction. It resumes only once a handler on the player reports that direction, then
 * unsubscribes in LateUpdate while the base trigger destroys it.
 */
using UnityEngine;

/// <summary>
/// Tutorial trigger which defines where player to control
/// </summary>
public class ControlTrigger : TutorialTrigger
{
	private Player				m_player;
	[SerializeField]
	private InputHandler.InputDirection	m_inputDirection = InputHandler.InputDirection.NONE;

	/// <summary>
	/// Without a tutorial manager the trigger removes itself, since collision uses that manager.
	/// </summary>
	void Start()
	{
		if(null == TutorialManager.instance)
			Destroy(gameObject);
	}

	public override void SetUp() {}

	protected override void OnCollideWithCharacter (GameCharacter _character, CollisionInfo _collisionInfo)
	{
		TutorialManager tm = TutorialManager.instance;

		// The base handler is not called, so m_done stays false until the expected input arrives.
		if(_character is Player)
		{
			// Freezes the game until the expected direction arrives; OnReceiveInput restores a
			// time scale of 1.
			Time.timeScale = 0;
			tm.ShowTutorialArrow(m_inputDirection);
			m_player = _character as Player;
			m_player.enabled = false;
			m_player.inputEnable = true;

			InputHandler[] inputHandlers = m_player.gameObject.GetComponents<InputHandler>();
			foreach(InputHandler handler in inputHandlers)
			{
				handler.inputReceiverCallback += OnReceiveInput;
			}
		}
	}

	/// <summary>
	/// Non-matching input is ignored; true is returned in every case.
	/// </summary>
	protected virtual bool OnReceiveInput(InputHandler.InputDirection _input)
	{
		if(_input == m_inputDirection)
		{
			Time.timeScale = 1;
			TutorialManager tm = TutorialManager.instance;
			tm.HideTutorialArrow();
			m_player.OnReceiveInput(_input);
			m_player.enabled = true;
			m_done = true;
		}

		return true;
	}

	protected override void LateUpdate()
	{
		// Destroy takes effect at frame end, so the unsubscription below still runs after the base
		// call.
		base.LateUpdate();

		if(m_done)
		{
			InputHandler[] inputHandlers = m_player.gameObject.GetComponents<InputHandler>();
			foreach(InputHandler handler in inputHandlers)
			{
				handler.inputReceiverCallback -= OnReceiveInput;
			}
		}
	}
}
