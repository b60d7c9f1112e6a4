/*
 * On player contact, connects or disconnects the player's input handling from every InputHandler
 * on its object, then vanishes through the base trigger.
 */
using UnityEngine;

public class InputEnableTrigger : TutorialTrigger
{
	[SerializeField]
	private bool	m_enableInputOncollide = true;

	public override void SetUp() {}

	protected override void OnCollideWithCharacter (GameCharacter _character, CollisionInfo _collisionInfo)
	{
		base.OnCollideWithCharacter(_character, _collisionInfo);

		if(_character is Player)
		{
			Player player=  _character as Player;
			InputHandler[] inputHandlers = player.gameObject.GetComponents<InputHandler>();
			foreach(InputHandler handler in inputHandlers)
			{
				// Every handler on the player gets the same change.
				if(m_enableInputOncollide)
					handler.inputReceiverCallback += player.OnReceiveInput;
				else
					handler.inputReceiverCallback -= player.OnReceiveInput;
			}
		}
	}
}
