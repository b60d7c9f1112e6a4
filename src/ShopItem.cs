using UnityEngine;

/// <summary>
/// An upgradable item as the shop shows it: its tier and, from the upgrade table, the name,
/// description and duration of that tier and the price of the next one.
/// </summary>
public class ShopItem
{
	UpgradeInfo m_info;

	public System.Action<ShopItem> onItemUpgrade;

	public ShopItem(ItemData.ItemType _itemType, int _tier, UpgradeInfo _info)
	{
		itemType = _itemType;
		tier = _tier;
		m_info = _info;
	}

	public ItemData.ItemType itemType { get; private set; }

	/// <summary>
	/// 1-based: tier 1 reads the table's first row.
	/// </summary>
	public int tier { get; set; }

	public string itemName { get { return m_info.names[tier - 1]; } }

	public string description { get { return m_info.descriptions[tier - 1]; } }

	public float duration { get { return m_info.durations[tier - 1]; } }

	/// <summary>
	/// The cost of raising this tier to the next.
	/// </summary>
	public int price { get { return m_info.costs[tier - 1]; } }

	public bool fullUpgrade { get { return tier >= Mathf.Min(ItemData.MAX_UPGRADE_TIER, m_info.costs.Length); } }
}
