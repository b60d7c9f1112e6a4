/*
 * A base for level pieces. It configures its colliders as triggers or solids, caches its renderers
 * and colliders so it can be shown or hidden as a whole, and routes trigger contacts to per-type
 * hooks. A touching game character goes to OnCollideWithCharacter and then to the player callback.
 * An object on the stopper layer goes to OnCollideWithStopper.
 */
using UnityEngine;
using ZenvaVio;

[RequireComponent (typeof (Collider))]
public class LevelObject : CustomBehaviour
{    
    public enum ObjectType : int
    {
        BACKGROUND = 0,
        OBSTACLE,
        COLLECTIBLE,
        MAX
    };
    
    [SerializeField]
    protected ObjectType    m_objectType;
    [SerializeField]
    protected bool          m_isSolidObject = true;
    
    protected Renderer[] m_renderers;
    protected Collider[] m_colliders;

    public int prefabHashID = 0;
    public float timeStamp = 0.0f;

    public ObjectType objectType 
    {
        get { return m_objectType; }
    }
    
    public System.Action<LevelObject, Player> playerCollisionCallback { get ; set; }   
    
    public bool isHidden { get ; protected set; }
    
    /// <summary>
    /// Subclasses set m_objectType and m_isSolidObject before calling this, since these loops read
    /// them.
    /// </summary>
    protected virtual void Awake() 
    {
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            if (!m_isSolidObject)
            {
                collider.isTrigger = true;
            }
            else
            {
                collider.isTrigger = false;
            }
        }
        m_renderers = gameObject.GetComponentsInChildren<Renderer>();
        // The colliders are fetched again after isTrigger is set, so Show and Hide toggle the same
        // set.
        m_colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Renderer _renderer in m_renderers) 
        {
            _renderer.receiveShadows = false;
            _renderer.castShadows = false;
        }
    }
    
    public void Show() 
    {
        // Before Awake has run, the caches are null and this does nothing, leaving isHidden as it
        // was.
        if(null == m_renderers) 
        {
            return ;
        }
        
        for(int i = 0; i < m_renderers.Length; ++i) 
        {
            m_renderers[i].enabled= true;
        }

        for (int i = 0; i < m_colliders.Length; ++i)
        {
            m_colliders[i].enabled = true;
        }        

		isHidden = false;
    }
    
    public void Hide() 
    {
        if(null == m_renderers) 
        {
            return ;
        }
        
        for(int i = 0; i < m_renderers.Length; ++i) 
        {
            m_renderers[i].enabled = false;
        }

        for (int i = 0; i < m_colliders.Length; ++i)
        {
            m_colliders[i].enabled = false;
        }        
        
        isHidden = true;
    }

    void OnTriggerEnter(Collider _other)
    {
        // Trigger contacts carry a default CollisionInfo, so its normal and point are zero.
        HandleCollision(_other.gameObject, new CollisionInfo());
    }

    /// <summary>
    /// The hook runs first, then the player callback, so subclass effects such as hiding happen
    /// before listeners like the coin pool react.
    /// </summary>
    public void HandleCollision(GameObject _other, CollisionInfo _collisionInfo)
    {
        GameCharacter character = _other.GetComponent<GameCharacter>();

        if (null != character)
        {
            OnCollideWithCharacter(character, _collisionInfo);
            if (character is Player && null != playerCollisionCallback)
            {
                playerCollisionCallback(this, character as Player);
            }
        }
        else if (_other.layer == Global.stopperLayer)
        {
            OnCollideWithStopper(_other);
        }
    }

    protected virtual void OnCollideWithCharacter(GameCharacter _character, CollisionInfo _collisionInfo)
    {
    }

    protected virtual void OnCollideWithStopper(GameObject _other)
    {
    }
}
