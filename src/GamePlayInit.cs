/*
 * Builds the gameplay root once. If an object named _GamePlay already exists, Awake does nothing.
 * Otherwise it creates that root, instantiates the coin, item, level and obstacle manager prefabs
 * under it, and records the saved level as prevLevel.
 */
using UnityEngine;
using ZenvaVio;

public class GamePlayInit : MonoBehaviour
{
	[SerializeField] private CoinManager m_coinManagerPrefab;
	[SerializeField] private ItemManager m_itemManagerPrefab;
	[SerializeField] private LevelManager m_levelManagerPrefab;
	[SerializeField] private ObstacleManager m_obstacleManagerPrefab;

	private void Awake()
	{
		GameObject root = GameObject.Find("_GamePlay");
		if ( null != root ) return;
		root = new GameObject("_GamePlay");

		InstantiateSingleon(m_coinManagerPrefab, root);
		InstantiateSingleon(m_itemManagerPrefab, root);
		InstantiateSingleon(m_levelManagerPrefab, root);
		InstantiateSingleon(m_obstacleManagerPrefab, root);

		if ( null != PlayerPersistantData.instance )
		{
			PlayerPersistantData.instance.prevLevel = PlayerPersistantData.instance.data.level;
		}
	}

	private void InstantiateSingleon<T>(SingletonBehaviour<T> _prefab, GameObject _root) where T : MonoBehaviour
	{
		// Skips a prefab left unassigned, and skips any manager whose singleton already exists, so
		// it is not duplicated.
		if ( null == _prefab || null != SingletonBehaviour<T>.instance ) return;
		T component = SingletonBehaviour<T>.GetInstanceOrCreate(_prefab);
		if ( null != component ) component.transform.parent = _root.transform;
	}
}
