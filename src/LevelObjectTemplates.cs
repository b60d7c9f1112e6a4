/*
 * Holds a list of template GameObjects and matches scene objects back to them by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaVio;

public class LevelObjectTemplates : SingletonBehaviour<LevelObjectTemplates>
{
    [SerializeField] List<GameObject> m_models = new List<GameObject>();

    #region Accessors
    public List<GameObject> models
    {
        get
        {
            return m_models;
        }
    }
    #endregion Accessors

    #region Point of Interest Extension
    public void Refresh()
    {
        // Walks backwards so each removal does not shift entries not yet visited.
        for (int i = m_models.Count - 1; i >= 0; i--)
        {
            if (null == m_models[i])
            {
                m_models.RemoveAt(i);
            }
        }
    }

    public bool Contains(string _objectName)
    {
        foreach (GameObject model in m_models)
        {
            if (null == model)
            {
                Debug.LogWarning("There is a missing reference in template list.");
            }
            else if (model.name == _objectName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first template whose name occurs in the object's name and whose length leaves
    /// only underscores and digits after it, e.g. "Rock_3" or plain "Rock" matches template "Rock";
    /// returns null when none match.
    /// </summary>
    public GameObject GetTemplate(GameObject _object)
    {
        foreach (GameObject model in m_models)
        {
            if (null == model)
            {
                Debug.LogWarning("There is a missing reference in template list.");
            }
            else if (_object.name.Contains(model.name))
            {
                string suffix = _object.name.Substring(model.name.Length);
                bool isPureSuffix = true;

                foreach (char c in suffix)
                {
                    if (c != '_' && (c < '0' || '9' < c ) )
                    {
                        isPureSuffix = false;

                        break;
                    }
                }

                if (isPureSuffix)
                {
                    return model;
                }
            }
        }

        return null;
    }
    #endregion Point of Interest Extension
}
