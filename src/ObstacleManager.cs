/*
 * Spawns obstacles from level layouts using a pool per prefab. AddObjectConfiguration reuses a
 * stashed instance of the same prefab when one is free, otherwise instantiates a numbered one and
 * purges a hidden instance once the total reaches m_maxInstance, then positions and shows it.
 * Stash deactivates an obstacle, returns it under the pool root and puts it back in its prefab's
 * list. Player collisions are forwarded through onPlayerHitObstacle, which ObstacleSfxPlayer
 * listens to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObstacleManager : LevelObjectManager<ObstacleManager>
{
    /// <summary>
    /// Total instances across all prefabs at which a purge is attempted.
    /// </summary>
    [SerializeField] private int m_maxInstance = 60;

    // Instance Pooling
    private Dictionary<int, List<LevelObject>> m_instancePool = new Dictionary<int, List<LevelObject>>();
    /// <summary>
    /// Per prefab counter used to number instance names, e.g. Rock_0, Rock_1; purges never lower
    /// it.
    /// </summary>
    private Dictionary<int, int> m_instanceCount = new Dictionary<int, int>();

    private GameObject m_objectRoot;

    public Action<Obstacle, Player> onPlayerHitObstacle;

    public void AddObjectConfiguration(ObjectConfiguration config, Transform levelRoot, MovingObject[] movingObjects)
    {
        // m_objectRoot is created in Awake, which must run before any layout is added.
        Transform objectRoot = m_objectRoot.transform;

        if (movingObjects != null)
        {
            for (int i = 0; i < movingObjects.Length; ++i)
            {
                movingObjects[i].cachedTransform.parent = objectRoot;
            }
        }
        
        for (int i = 0; i < config.ObjectCount; ++i)
        {
            if (!(config.m_obstacles[i].m_prefab is Obstacle))
            {
                continue;
            }

            LevelObject prefab = config.m_obstacles[i].m_prefab;
            
            List<LevelObject> instances;
            // Pools are keyed by the prefab's hash code, stored on each instance as prefabHashID
            // so Stash and OnItemPurged can find its list.
            int hashCode = prefab.GetHashCode();
                
            if (!m_instancePool.TryGetValue(hashCode, out instances))
            {
                instances = new List<LevelObject>();
                m_instancePool.Add(hashCode, instances);
                m_instanceCount.Add(hashCode, 0);
            }

            LevelObject instance = null;

            // instantiate on empty pool
            if (0 == instances.Count)
            {
                int instanceNumber = m_instanceCount[hashCode];
                instance = Instantiate(prefab) as LevelObject;
                instance.name = prefab.name + "_" + instanceNumber;
                instance.prefabHashID = hashCode;
                instance.playerCollisionCallback += OnPlayerCollide;
                instance.transform.parent = objectRoot;

                m_instanceCount[hashCode] = instanceNumber + 1;

                // The purge runs before the new instance is added, so it cannot remove it.
                if (objectInstances.Count >= m_maxInstance)
                {
                    PurgeLessUsedInstances();
                }

                objectInstances.Add(instance);
            }
            else
            {
                // Takes the first free instance of this prefab out of its pool.
                instance = instances[0];
                instances.RemoveAt(0);
            }

            // Position
            if (config.m_obstacles[i].m_movingParentIndex < 0)
            {
                config.SetInstancePosition(instance, i, levelRoot);
            }
            else
            {
                instance.cachedTransform.parent = movingObjects[config.m_obstacles[i].m_movingParentIndex].cachedTransform;
                config.SetInstancePosition(instance, i, null);
                // not supporting rotational levelRoot
            }

            if (null != instance)
            {
                instance.gameObject.SetActive(true);
                instance.Show();
                // Timestamp read by PurgeLessUsedInstances when choosing among hidden instances.
                instance.timeStamp = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Drops a purged instance from its prefab pool so it is never handed out after being
    /// destroyed.
    /// </summary>
    protected override void OnItemPurged(LevelObject _instance)
    {
        List<LevelObject> instances;
        int hashCode = _instance.prefabHashID;

        if (m_instancePool.TryGetValue(hashCode, out instances))
        {
            instances.Remove(_instance);
        }
    }

    void Awake()
    {
        m_objectRoot = new GameObject("_Obstacle");
        m_objectRoot.isStatic = true;
    }

    private void OnPlayerCollide(LevelObject _obstacle, Player _player)
    {
        if (null != onPlayerHitObstacle)
        {
            onPlayerHitObstacle(_obstacle as Obstacle, _player);
        }
    }

    public override void Stash(LevelObject _object)
    {
        base.Stash(_object);

        Obstacle obstacle = _object as Obstacle;

        obstacle.gameObject.SetActive(false);
        obstacle.cachedTransform.parent = m_objectRoot.transform;

        // The Contains check keeps an instance stashed twice from appearing twice in its pool.
        List<LevelObject> instances = m_instancePool[_object.prefabHashID];

        if (!instances.Contains(_object))
        {
            instances.Add(_object);
        }
    }

    /// <summary>
    /// Stashes only obstacles at or behind the given z.
    /// </summary>
    public void Clear(float _playerSafeDistance)
    {
        foreach (LevelObject instance in objectInstances)
        {
            if (instance.cachedTransform.position.z <= _playerSafeDistance)
            {
                Stash(instance);
            }
        }
    }

    /// <summary>
    /// Moving objects left under the pool root are destroyed rather than pooled.
    /// </summary>
    public void Clear()
    {
        foreach (LevelObject instance in objectInstances)
        {
            Stash(instance);
        }

        MovingObject[] movingObjects = m_objectRoot.GetComponentsInChildren<MovingObject>();

        foreach (MovingObject instance in movingObjects)
        {
            Destroy(instance.gameObject);
        }
    }
}
