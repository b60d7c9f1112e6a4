/*
 * Builds one ShopItemUI row per shop item at start, parents each under a grid, wires its upgrade
 * button to the item manager's MakePurchase and its upgrade event to the character's Yeah call.
 * Stops silently if the manager, prefab or grid is missing.
 */
using UnityEngine;

public class ShopUpgradeUI : ZenvaVio.CustomBehaviour
{
	[SerializeField]
	private ShopItemUI m_itemUIPrefab = null;
	[SerializeField]
	private UIGrid m_itemRoot = null;
	[SerializeField]
	private Transform m_itemAnchor = null;
	[SerializeField]
	private PopupCharacter m_character = null;
	[SerializeField]
	private int m_yeahAnimtionRepeat = 3;
	
	private void Start() {
		var itemManager = ShopItemManager.instance;
		
		if (null == itemManager) {
			return;
		}
		
		if (null == m_itemUIPrefab || null == m_itemRoot) {
			return;
		}
		
		foreach (ShopItem item in itemManager.items) {
			ShopItemUI itemUI = Instantiate(m_itemUIPrefab) as ShopItemUI;
			
			itemUI.gameObject.name = item.itemName;
			itemUI.itemData = item;
			itemUI.upgradeButtonCallback += itemManager.MakePurchase;
			
			itemUI.transform.parent = m_itemRoot.transform;
			itemUI.transform.localPosition = Vector3.zero;
			itemUI.transform.localScale = Vector3.one;
			
			// Relies on the row's Awake having cached its widget, which happens during Instantiate
			// when the prefab is active.
			itemUI.anchorTarget = m_itemAnchor;
			
			item.onItemUpgrade += OnUpgradeSuccess;
		}
		
		m_itemRoot.repositionNow = true;
		m_itemRoot.animateSmoothly = false;	// bypass smoothly transition on initialization
	}
	
	private void OnUpgradeSuccess(ShopItem _item) {
		if (null != m_character) {
			m_character.Yeah(m_yeahAnimtionRepeat);
		}
	}
}
