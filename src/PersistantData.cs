using UnityEngine;
using ZenvaVio;

/// <summary>
/// Saved data kept for the whole session: loaded in Awake, or reset when nothing of its kind was
/// ever saved (a clean install).
/// </summary>
public class PersistantData<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
	/// <summary>
	/// True when this launch found no data of this kind.
	/// </summary>
	public bool cleanInstall { get; private set; }

	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);

		// A marker key a data type tells whether it has been set up before.
		string markerKey = typeof(T).Name;
		cleanInstall = !PlayerPrefs.HasKey(markerKey);
		if (cleanInstall) {
			Reset();
			PlayerPrefs.SetInt(markerKey, 1);
		} else {
			Load();
		}
	}

	public virtual void Reset()
	{
	}

	public virtual void Load()
	{
	}

	public virtual void Save()
	{
	}
}
