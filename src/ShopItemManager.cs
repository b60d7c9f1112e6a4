using ZenvaVio;

/// <summary>
/// The shop's upgradable items, built from the upgrade table and the player's saved tiers.
/// </summary>
public class ShopItemManager : Singleton<ShopItemManager>
{
	/// <summary>
	/// New items on each read, in ItemData.UpgradableTypes order, with the tiers saved now.
	/// </summary>
	public ShopItem[] items
	{
		get {
			int[] tiers = PlayerPersistantData.GetInstanceOrCreate("PlayerInfo").data.itemUpgrades;
			var list = new ShopItem[ItemData.UpgradableTypes.Length];
			for (int i = 0; i < list.Length; ++i) {
				ItemData.ItemType type = ItemData.UpgradableTypes[i];
				list[i] = new ShopItem(type, tiers[i], UpgradeDb.instance.GetUpgradeInfo(type));
			}
			return list;
		}
	}

	/// <summary>
	/// Spends the price and raises the tier, then saves and raises onItemUpgrade. Without enough
	/// mangoes, or at the top tier, nothing changes.
	/// </summary>
	public void MakePurchase(ShopItem _item)
	{
		PlayerPersistantData player = PlayerPersistantData.GetInstanceOrCreate("PlayerInfo");
		PlayerData data = player.data;
		if (null == _item || _item.fullUpgrade || data.currency < _item.price) {
			return;
		}

		data.currency -= _item.price;
		_item.tier += 1;
		data.itemUpgrades[System.Array.IndexOf(ItemData.UpgradableTypes, _item.itemType)] = _item.tier;
		player.Save();

		if (null != _item.onItemUpgrade) {
			_item.onItemUpgrade(_item);
		}
	}
}
