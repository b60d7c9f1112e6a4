using System.Collections.Generic;
using ZenvaVio;

/// <summary>
/// Boosters from the "booster" table: one row a tier, in tier order, with the booster's ItemType
/// name, the localization keys of its name and description, its cost and its value.
/// </summary>
public class BoosterDb : Singleton<BoosterDb>
{
	private const string TABLE_NAME = "booster";

	Dictionary<ItemData.ItemType, BoosterInfo> m_infos = new Dictionary<ItemData.ItemType, BoosterInfo>();

	public BoosterDb()
	{
		CsvTable table = Database.instance[TABLE_NAME];
		if (null == table) {
			return;
		}

		foreach (ItemData.ItemType type in ItemData.BoosterTypes) {
			var names = new List<string>();
			var descriptions = new List<string>();
			var costs = new List<int>();
			var values = new List<float>();
			foreach (string row in table.rows) {
				if (table[row, "TYPE"] == type.ToString()) {
					names.Add(table[row, "NAME_KEY"]);
					descriptions.Add(table[row, "DESCRIPTION_KEY"]);
					costs.Add(table.GetInt(row, "COST"));
					values.Add(table.GetFloat(row, "VALUE"));
				}
			}
			if (0 < names.Count) {
				m_infos[type] = new BoosterInfo { names = names.ToArray(), descriptions = descriptions.ToArray(), costs = costs.ToArray(), values = values.ToArray() };
			}
		}
	}

	/// <summary>
	/// The booster's tiers; null when the table has none for it.
	/// </summary>
	public BoosterInfo GetBoosterInfo(ItemData.ItemType _type)
	{
		BoosterInfo info;
		return m_infos.TryGetValue(_type, out info) ? info : null;
	}
}
