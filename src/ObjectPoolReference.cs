/*
 * Component that lets a GameObject carry a stack of LevelObjects as a pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPoolReference : MonoBehaviour
{
    #region Accessors
    public Stack<LevelObject> objectPool
    {
        get;
        set;
    }
    #endregion Accessors
}
