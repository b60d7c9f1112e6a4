/*
 * On player contact, sets the item manager's effect-duration override to this trigger's value,
 * after the base marks it done; nothing changes without an item manager.
 */
using UnityEngine;

public class TutorialItemTrigger : TutorialTrigger
{
	[SerializeField]
	private	float	m_effectDuration;

	public override void SetUp() {}

	protected override void OnCollideWithCharacter (GameCharacter _character, CollisionInfo _collisionInfo)
	{
		base.OnCollideWithCharacter(_character, _collisionInfo);

		if(_character is Player)
		{
			ItemManager itemManager = ItemManager.instance;
			if(null != itemManager)
				itemManager.overrideEffectDuration = m_effectDuration;
		}
	}
}
