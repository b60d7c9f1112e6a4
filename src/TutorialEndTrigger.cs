/*
 * Ends the tutorial when the player touches it, if a tutorial manager exists, after the base has
 * marked the trigger for removal.
 */
using UnityEngine;

public class TutorialEndTrigger : TutorialTrigger
{
	public override void SetUp() {}

	protected override void OnCollideWithCharacter (GameCharacter _character, CollisionInfo _collisionInfo)
	{
		base.OnCollideWithCharacter(_character, _collisionInfo);

		if(_character is Player)
		{
			TutorialManager tm = TutorialManager.instance;
			if(null != tm)
				tm.FinishTutorial();
		}
	}
}
