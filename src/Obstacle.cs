/*
 * A solid obstacle that sorts each contact with a character by its dominant normal axis. A top
 * contact does nothing, a side contact dodges the character, and a frontal contact either hits a
 * damageable character or, if that character is invincible, knocks the obstacle away. The result
 * goes into collisionResult and to a static callback. A stopper contact near the camera detaches
 * the obstacle from its moving parent.
 */
using System;
using UnityEngine;
using ZenvaVio;

/////////////////////////////////////////////
public class Obstacle : LevelObject 
{    
    public enum ObjectSize : int
    {
    	SMALL = 0,
        MEDIUM,
        LARGE
    }
    
    public enum CollisionResult
    {
   		NONE = -1,
        GRAZE = 0,
        PLAYER_HIT,
        OBJECT_DESTROYED
    }
    
    public delegate void CollisionResultCallback(CollisionResult result);
    /// <summary>
    /// Static, so a single listener receives results from every obstacle.
    /// </summary>
    public static CollisionResultCallback collisionResultCallback = null;

    /// <summary>
    /// Added to the vertical normal so near-ties between top and side or front contacts count as
    /// top contacts.
    /// </summary>
    private const float VERTICAL_COLLISION_ERROR_THRESHOLD = 0.05f;
    
    public Action onReset;
    
    [SerializeField]
    private ObjectSize m_objectSize;

    /// <summary>
    /// Front and back are read from bounds captured once in Awake, so they do not follow later
    /// moves.
    /// </summary>
    public float front 
    {
        get { return m_bounds.center.z - m_bounds.extents.z; }
    }

    public float back
    {
        get { return m_bounds.center.z + m_bounds.extents.z; }
    }

    public float length
    {
        get { return m_bounds.size.z; }
    }


    protected Bounds m_bounds = new Bounds();

    public CollisionResult collisionResult { get ; protected set ; }
    

  public ObjectSize size
  {
    get { return m_objectSize; }
  }

    /////////////////////////////////////////
    #region PROTECTED MONOBEHAVOUR METHODS
    protected override void Awake() 
    {
        base.Awake();
        
        m_bounds = collider.bounds;
        
        SetUp ();
    }
    #endregion // PROTECTED MONOBEHAVOUR METHODS
    /////////////////////////////////////////

    /////////////////////////////////////////
    #region PUBLIC METHODS
    public virtual void SetUp()
    {
        m_objectType = ObjectType.OBSTACLE;
        if( null != rigidbody ) 
        {
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
            // The body is made kinematic and frozen, so physics never moves the obstacle.
            rigidbody.constraints = (RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ) ;
        }
    }

    public void Reset()
    {
        SetUp();
        
        // Moved to the origin with identity rotation before listeners are told.
        cachedTransform.position = Vector3.zero;
        cachedTransform.rotation = Quaternion.identity;

        if (onReset != null)
        {
            onReset();
        }
    }
    #endregion // PUBLIC METHODS
    /////////////////////////////////////////
    

    /////////////////////////////////////////
    #region PROTECTED METHODS
    protected override void OnCollideWithCharacter(GameCharacter _character, CollisionInfo _collisionInfo)
    {
        if( gameObject.tag == Global.LADDER_TAG ) 
        {
            return ;
        }

        Vector3 normal = _collisionInfo.normal;
        // For a normal of (0.6, 0, -0.8), the weighted vector is about (0.598, 0.05, 0.799). The z
        // axis dominates and normal.z is negative, so this is a frontal contact; but 0.799 is
        // below 0.8, so a hit also needs the contact point above the character's step offset.
        Vector3 weightedNormal = new Vector3(Mathf.Abs(normal.x), Mathf.Abs(normal.y) + VERTICAL_COLLISION_ERROR_THRESHOLD, Mathf.Abs(normal.z) ).normalized;
        Vector3 deltaPos = _collisionInfo.point - _character.cachedTransform.position;
        bool isPlayerStuck = GamePlayAttribute.instance.isPlayerStuck;

        collisionResult = CollisionResult.NONE;

        // Top contact: nothing happens and the result stays NONE.
        if (weightedNormal.y > weightedNormal.x && weightedNormal.y > weightedNormal.z)
        {
        }
        else if (!isPlayerStuck && (weightedNormal.x > weightedNormal.y && weightedNormal.x > weightedNormal.z))
        {
            if (_character is IDodgable)
            {
                IDodgable dodgable = _character as IDodgable;
                int dodgeDirection = normal.x > 0 ? 1 : -1;
                dodgable.Dodge(dodgeDirection, GamePlayAttribute.instance.bounceSpeed);
            } 
            collisionResult = CollisionResult.GRAZE;
        }
        else if (normal.z < 0)
        {
            bool canDestroyOrDamage = ((deltaPos.y > _character.characterController.stepOffset || weightedNormal.z >= 0.8f) && _character is IDamagable);
            if (canDestroyOrDamage)
            {
                IDamagable damagable = _character as IDamagable;
                if (damagable.isInvincible)
                {
                    // An invincible character bounces the obstacle if it has an ObjectBouncing
                    // component and otherwise hides it.
                    ObjectBouncing bouncing = gameObject.GetComponent<ObjectBouncing>();
                    if (null == bouncing)
                    {
                        Hide();
                    } 
                    else
                    {
                        bouncing.Bounce(_collisionInfo.point);
                    }
                    collisionResult = CollisionResult.OBJECT_DESTROYED;
                }
                else if (!damagable.isDead)
                {
                    damagable.TakeHit(deltaPos);   
                    collisionResult = CollisionResult.PLAYER_HIT;
                }
            }
        }

        // The callback fires on every character contact, including NONE.
        if (null != collisionResultCallback) 
        {
            collisionResultCallback(collisionResult);
        }
    }

    protected override void OnCollideWithStopper(GameObject _other)
    {
        // When the obstacle reaches a stopper within 25 units ahead of the camera, it leaves its
        // MovingObject parent for the grandparent. A MovingObject left with no children destroys
        // itself.
        if (cachedTransform.parent != null)
        {
            float deltaZ = cachedTransform.position.z - GamePlayCamera.instance.cachedTransform.position.z;
            if (deltaZ < 25)
            {
                if (null != cachedTransform.parent.GetComponent<MovingObject>())
                {
                    cachedTransform.parent = cachedTransform.parent.parent;
                }
            }
        }
    }
    #endregion // PROTECTED METHODS
    /////////////////////////////////////////
}
