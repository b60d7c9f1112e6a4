/*
 * Passes a collision on to its serialized Obstacle only when the other object is tagged as the
 * player; with no obstacle set, it does nothing.
 */
using UnityEngine;
using ZenvaVio;

/////////////////////////////////////////////
public class ObjectCollisionHandler : CustomBehaviour 
{
  //////////////////////////////////
  #region SERIALIZED MEMBERS
  [SerializeField] private Obstacle m_obstacle;
  #endregion // SERIALIZED MEMBERS
  //////////////////////////////////

  //////////////////////////////////
  #region PUBIC METHODS
  public void HandleCollision(GameObject _playerObject, CollisionInfo _info)
  {
		if(null == m_obstacle)
		{
			return ;	
		}
		
    if( Global.PLAYER_TAG == _playerObject.tag && m_obstacle != null )
    {
      m_obstacle.HandleCollision(_playerObject, _info);
    }
  }
  #endregion // PUBIC METHODS
  //////////////////////////////////
}
