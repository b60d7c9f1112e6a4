/*
 * A MonoBehaviour singleton base that finds the scene object of type T and caches it in a static
 * field, one for each T. The instance property looks the object up on demand. The
 * GetInstanceOrCreate overloads add one when none exists, either on a new GameObject or from a
 * prefab. After OnApplicationQuit, instance returns null.
 */
namespace ZenvaVio
{
    using System;
    using UnityEngine;
    
    public class SingletonBehaviour<T> : CustomBehaviour where T: MonoBehaviour
    {
        private static T ms_instance;
        
        private static System.Object ms_lock = new System.Object();
        
        private static bool ms_applicationIsQuitting = false;
        
        public static T instance
        {
            get
            {
                if (ms_applicationIsQuitting)
                {
                    return null;
                }
                // The lock makes concurrent first accesses share a single lookup.
                lock (ms_lock)
                {
                    if (ms_instance == null)
                    {
                        ms_instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
                        // If several objects exist, an error is logged, and the first one found is
                        // still cached and returned.
                        if (UnityEngine.Object.FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            Debug.LogError("[Singleton] There're more than one instance of Singleton<" + typeof(T).ToString() + ">" + " - there should never be more than 1 singleton! Reopenning the scene might fix it.");
                            return ms_instance;
                        }
                    }
                    return ms_instance;
                }
            }
        }
        
        public static T GetInstanceOrCreate(string _name, out bool _wasCreated)
        {
            _wasCreated = false;
            if (instance == null)
            {
                ms_instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
                if (ms_instance == null)
                {
                    // The new GameObject takes _name, or the type name when _name is null or
                    // empty, and _wasCreated reports whether it was made here.
                    GameObject gameObject = new GameObject(!string.IsNullOrEmpty(_name) ? _name : typeof(T).ToString());
                    ms_instance = gameObject.AddComponent<T>();
                    _wasCreated = true;
                }
            }
            return ms_instance;
        }
        
        public static T GetInstanceOrCreate(string _name = "")
        {
            bool wasCreated = false;
            return GetInstanceOrCreate(_name, out wasCreated);
        }
        
        public static T GetInstanceOrCreate(SingletonBehaviour<T> _prefab, out bool _wasCreated)
        {
            _wasCreated = false;
            if (instance == null)
            {
                ms_instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
                if (ms_instance == null && _prefab != null)
                {
                    ms_instance = UnityEngine.Object.Instantiate(_prefab) as T;
                    // Copies the prefab's name, since Unity names an instantiated copy after its
                    // source with "(Clone)" appended.
                    ms_instance.name = _prefab.name;
                    _wasCreated = true;
                }
                // Warns whenever no cached instance exists and no prefab was given; ms_instance
                // then stays null unless an existing object was found.
                if (_prefab == null)
                {
                    Debug.LogWarning("Cannot instantiate singleton of type '" + typeof(T).ToString() + "'. Prefab is null.");
                }
            }
            return ms_instance;
        }
        
        public static T GetInstanceOrCreate(SingletonBehaviour<T> _prefab)
        {
            bool wasCreated = false;
            return GetInstanceOrCreate(_prefab, out wasCreated);
        }
        
        public virtual void OnApplicationQuit()
        {
            // The flag is shared by every object of the same T, so after one quits, instance
            // returns null for the rest of the run.
            ms_applicationIsQuitting = true;
        }
    }
}
