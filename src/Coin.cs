/*
 * Adds one mango, times the gameplay mango multiplier, when a player touches the coin, then
 * broadcasts the collection event after the base class has hidden the coin.
 */
using UnityEngine;
using ZenvaVio;
public class Coin : Collectible 
{
	public const string MANGO_COLLECTED_EVENT = "mango_collected";

    protected override void OnCollideWithCharacter(GameCharacter _character, CollisionInfo _collisionInfo)
    {
        base.OnCollideWithCharacter(_character, _collisionInfo);
		if(_character is Player)
		{
			GamePlayAttribute.instance.mango += 1 * GamePlayAttribute.instance.mangoMultiplier;
			Messenger.Invoke(MANGO_COLLECTED_EVENT);
		}
    }
}
