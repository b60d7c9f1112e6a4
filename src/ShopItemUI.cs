/*
 * Shows one upgradeable shop item as a UI row: the item type picks which icon is visible, tier
 * icons light up to the item's tier, and either the price or a completed state is shown. The
 * itemData setter refreshes at once and Update refreshes every frame, so currency changes reach
 * the button. The upgrade button hands the item to upgradeButtonCallback.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class ShopItemUI : ZenvaVio.CustomBehaviour
{
	[SerializeField]
	private UILocalize m_itemName = null;
	[SerializeField]
	private UILocalize m_description = null;
	[SerializeField]
	private UIButton m_upgradeButton = null;
	[SerializeField]
	private UILabel m_priceTag = null;
	[SerializeField]
	private Transform m_upgradeRoot = null;
	[SerializeField]
	private Transform m_upgradeCompleteRoot = null;
	[SerializeField]
	private UISprite[] m_icons = null;
	[SerializeField]
	private UISprite[] m_upgradeOnIcons = null;
	[SerializeField]
	private float m_horizontalAnchor;
	
	private ShopItem m_itemData = null;
	/// <summary>
	/// Switch set from outside by EnableUpgradeButton; each refresh combines it with the
	/// full-upgrade and affordability checks.
	/// </summary>
	private bool m_upgradeEnabled = true;

	private UIWidget m_thisWidget;
	private UIAnchor m_anchor;
	
	public System.Action<ShopItem> upgradeButtonCallback;
	
	public ShopItem itemData {
		get { 
			return m_itemData;
		}
		set {
			m_itemData = value;
			UpdateItemInfo(value);
		}
	}
	
	/// <summary>
	/// Points both horizontal anchors at value, inset by m_horizontalAnchor on each side; it uses
	/// the widget cached in Awake, so it cannot run before Awake.
	/// </summary>
	public Transform anchorTarget {
		set {
			m_thisWidget.leftAnchor.target = value;
			m_thisWidget.rightAnchor.target = value;
			
			m_thisWidget.leftAnchor.SetHorizontal(value, m_horizontalAnchor);
			m_thisWidget.rightAnchor.SetHorizontal(value, -m_horizontalAnchor);
		}
	}
	
	private void Awake() {
		m_thisWidget = gameObject.GetComponent<UIWidget>();
	}
	
	private void UpdateItemInfo(ShopItem _item) {
		if (null == _item) {
			return;
		}
		
		int itemTypeToIndex = (int) _item.itemType;
		
		if (null != m_icons) {
			for (int i = 0; i < m_icons.Length; ++i) {
				m_icons[i].gameObject.SetActive(i == itemTypeToIndex);
			}
		}
		
		if (null != m_itemName) {
			m_itemName.key = _item.itemName;
			m_itemName.Localize();
		}
		
		UpdateDescription(_item);
		
		// Tier icons are only touched when there is exactly one per tier; icon i lights when i is
		// below the tier, e.g. tier 2 lights icons 0 and 1.
		if (null != m_upgradeOnIcons && m_upgradeOnIcons.Length == ItemData.MAX_UPGRADE_TIER) {
			for (int i = 0; i < ItemData.MAX_UPGRADE_TIER; ++i) {
				m_upgradeOnIcons[i].gameObject.SetActive(i < _item.tier); 
			}
		}
		
		if (null != m_upgradeRoot && null != m_upgradeCompleteRoot) {
			if (_item.fullUpgrade) {
				m_upgradeCompleteRoot.gameObject.SetActive(true);
				m_upgradeRoot.gameObject.SetActive(false);
				
				if (null != m_upgradeButton) {
					m_upgradeButton.isEnabled = false;
				}
			} else {
				m_upgradeRoot.gameObject.SetActive(true);
				m_upgradeCompleteRoot.gameObject.SetActive(false);
				
				if (null != m_priceTag) {
					m_priceTag.text = "" + _item.price;
				}
				
				if (null != m_upgradeButton) {
					m_upgradeButton.isEnabled = true;
				}
			}
		}
		
		// you dont have enough mango
		var playerInfo = PlayerPersistantData.GetInstanceOrCreate("PlayerInfo");
		// Overrides the earlier button state: enabled only if allowed, not fully upgraded, and the
		// currency covers the price.
		if (null != playerInfo && null != m_upgradeButton) {
			m_upgradeButton.isEnabled = m_upgradeEnabled && !itemData.fullUpgrade && !(playerInfo.data.currency < _item.price);
		}
		
	}
	
	private void UpdateDescription(ShopItem _item) {
		if (null != m_description) {
			m_description.key = _item.description;
			m_description.Localize();
			
			var label = m_description.gameObject.GetComponent<UILabel>();
			// The localized text is a format string whose {0} takes the duration; Localize runs
			// first each time, so the formatting never stacks.
			label.text = string.Format(label.text, _item.duration.ToString());
		}
	}
	
	public void EnableUpgradeButton(bool _enable) {
		m_upgradeEnabled = _enable;
		if (null != m_upgradeButton) {
			// Currency is not checked here; the next refresh from Update reapplies it.
			m_upgradeButton.isEnabled = !itemData.fullUpgrade && _enable;
		}
	}
	
	public void OnUpgradeButtonPressed() {
		if (null != upgradeButtonCallback) {
			upgradeButtonCallback(itemData);
		}
	}
	
	private void Update() {
		UpdateItemInfo(itemData);
	}
}
