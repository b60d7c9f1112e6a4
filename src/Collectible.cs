/*
 * A base for pickups: it makes them non-solid item-tagged triggers and can attach a glow effect on
 * creation. When a player touches one, it spawns an optional effect and hides itself.
 */
using UnityEngine;
public class Collectible : LevelObject 
{
    [SerializeField]
    protected SelfDestroy m_collideEffect;

    [SerializeField]
    private ParticleSystem m_glowFxPrefab;
    [SerializeField]
    private Transform m_glowFxRoot;

    protected override void Awake()
    {
        gameObject.tag = Global.ITEM_TAG;
        m_objectType = ObjectType.COLLECTIBLE;
        // This must be set before base.Awake, which reads it to turn every collider into a
        // trigger.
        m_isSolidObject = false;
        if (null != m_glowFxPrefab)
        {
            ParticleSystem ps = (ParticleSystem)Instantiate(m_glowFxPrefab);
            if (null == m_glowFxRoot)
            {
                ps.transform.AttachTo(cachedTransform, TransformAttachMode.RETAIN_LOCAL_TRANSFORM);
            }
            else
            {
                ps.transform.AttachTo(m_glowFxRoot, TransformAttachMode.RETAIN_LOCAL_TRANSFORM);
            }
        }
        base.Awake();
    }

    protected override void OnCollideWithCharacter(GameCharacter _character, CollisionInfo _collisionInfo)
    {
        if(_character is Player) 
        {
            if(null != m_collideEffect) 
            {
                SelfDestroy collisionEffect = (SelfDestroy)Instantiate(m_collideEffect);
                // The effect prefab's own position acts as an offset from the collectible.
                Vector3 position = cachedTransform.position + collisionEffect.transform.position;
                collisionEffect.transform.position = position;
            }
            Hide();
        }
    }
}
