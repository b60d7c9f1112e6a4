/*
 * Contract for objects that report dead and invincible states and accept a hit at a given point.
 */
using UnityEngine;

public interface IDamagable
{
   bool isDead { get; }
   bool isInvincible { get; }
   void TakeHit(Vector3 _point);
}
