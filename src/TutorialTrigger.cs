/*
 * Base for tutorial obstacles: touching the player marks the trigger done and optionally shows a
 * localized notification, and LateUpdate then destroys it.
 */
using UnityEngine;
using ZenvaVio;

public class TutorialTrigger : Obstacle
{
	protected bool					m_done;
	[SerializeField]
	protected string 				m_notificationMessage = string.Empty;

	public override void SetUp() {}

	protected override void OnCollideWithCharacter (GameCharacter _character, CollisionInfo _collisionInfo)
	{
		// vanish if colliding
		if(_character is Player)
		{
			m_done = true;
			if(!string.IsNullOrEmpty(m_notificationMessage) && null != Localization.instance)
			{
				string message = Localization.instance.Get(m_notificationMessage);
				// The serialized string is a localization key; the translated text is broadcast
				// with a duration argument of 3.
				Messenger<string, float>.Invoke("notif_display", message, 3.0f);
			}
		}
	}

	protected virtual void LateUpdate()
	{
		if(m_done)
			Destroy(gameObject);
	}
}
