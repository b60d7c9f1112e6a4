/*
 * Hooks the speed-up controller's change event on start, then disables its own updates. When the
 * speed index reaches its maximum, it marks firecracker items as no longer generated.
 */
using UnityEngine;
public class FirecrackerDisabler : MonoBehaviour
{
	private GamePlaySpeedUp
		m_gameSpeedUp;

	private GamePlaySpeedUp
		gameSpeedUp {
		get { if (null == m_gameSpeedUp) {
				m_gameSpeedUp = GamePlaySpeedUp.instance;
			}
			return m_gameSpeedUp;
		}
	}

	// Use this for initialization
	void Start ()
	{
		gameSpeedUp.onSpeedChange += OnSpeedChange;
		enabled = false;
	}
	
	void OnSpeedChange (int _index)
	{
		if (null == ItemManager.instance) {
			return;
		}

		ItemData itemData = ItemManager.instance.itemData[(int)ItemData.ItemType.FIRECRACKER];
		if (_index == gameSpeedUp.maxSpeedIndex && itemData != null) {
			itemData.canGenerate = false;
		}
	}

}
