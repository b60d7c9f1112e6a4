/*
 * Generic base for singleton managers that own a list of level objects. Each frame Update walks
 * the list, drops destroyed entries and calls OnCameraPass for every active object the camera has
 * reached along z; the default pass stashes the object, which only hides it. Subclasses override
 * Stash, OnCameraPass and OnItemPurged to add pooling, and call PurgeLessUsedInstances to keep the
 * list bounded.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObjectManager<T> : ZenvaVio.SingletonBehaviour<T> where T : ZenvaVio.CustomBehaviour
{
    #region Fields
    // Manage Instance of object.
    private List<LevelObject> m_objectInstances = new List<LevelObject>();

    #endregion Fields

    #region Variables
    /// <summary>
    /// A static field of a generic class, so it is cached once per closed type T the first time
    /// GamePlayCamera exists.
    /// </summary>
    private static Transform ms_mainCameraTransform = null;
    protected static Transform mainCameraTransform
    {
        get
        {
            if (null == ms_mainCameraTransform && null != GamePlayCamera.instance)
            {
                ms_mainCameraTransform = GamePlayCamera.instance.transform;
            }

            return ms_mainCameraTransform;
        }
    }

    protected List<LevelObject> objectInstances
    {
        get
        {
            return m_objectInstances;
        }
    }

    #endregion Variables

    #region MonoBehaviour Events
    protected virtual void Update()
    {
        if (null != mainCameraTransform)
        {
            for (int i = 0; i < objectInstances.Count; ++i )
            {
                LevelObject instance = objectInstances[i];
                // Destroyed Unity objects compare equal to null; stepping the index back keeps the
                // next entry from being skipped.
                if (null == instance)
                {
                    objectInstances.RemoveAt(i);
                    i--;
                    
                    continue;
                }

                if (!instance.gameObject.activeSelf)
                {
                    continue;
                }

                // Passed means the camera is at or beyond the object along z.
                if (mainCameraTransform.position.z >= instance.cachedTransform.position.z)
                {
                    OnCameraPass(instance);
                }
            }
        }
    }
    #endregion MonoBehaviour Events

    #region Public Methods
    /// <summary>
    /// Among hidden instances picks the one with the highest timeStamp, lets the subclass
    /// unregister it through OnItemPurged, then removes and destroys it. Does nothing when no
    /// instance is hidden.
    /// </summary>
    public void PurgeLessUsedInstances()
    {
        LevelObject lessUsedInstance = null;

        // Find last instance to remove
        for (int i = 0; i < objectInstances.Count; ++i)
        {
            LevelObject instance = objectInstances[i];
            if (!instance.isHidden) continue;
            {
                if (null == lessUsedInstance || lessUsedInstance.timeStamp < instance.timeStamp)
                {
                    lessUsedInstance = instance;
                }
            }
        }
        
        if (null != lessUsedInstance)
        {
            OnItemPurged(lessUsedInstance);
            objectInstances.Remove(lessUsedInstance);

            Debug.LogWarning(lessUsedInstance + " has been purged.");

            Destroy(lessUsedInstance.gameObject);
        }
    }
    #endregion Public Methods

    #region Protected Methods
    /// <summary>
    /// void OnItemPurged(LevelObject _instance)
    /// This method is called by PurgeLessUsedInstances. Sub classes can override this
    /// instead of duplicating PurgeLessUsedInstances.
    /// </summary>
    protected virtual void OnItemPurged(LevelObject _instance)
    {
    }

    public virtual void Stash(LevelObject _object)
    {
        if (null != _object)
        {
            _object.Hide();
        }
    }

    protected virtual void OnCameraPass(LevelObject _object)
    {
        Stash(_object);
    }
    #endregion Protected Methods
}
