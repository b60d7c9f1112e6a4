/*
 * Maps an ItemType to a row of the upgrade table, follows that row's REFERENCE_DATABASE column to
 * a per-item table, and gathers its names, description keys, durations and costs into parallel
 * arrays, one entry per row in row order.
 */
using ZenvaVio;

/// <summary>
/// Provides upgrade information for items, based on the "upgrade" table, and its references
/// </summary>
public class UpgradeDb : Singleton<UpgradeDb> {

	private CsvTable m_table;

	public UpgradeDb() {
		m_table = Database.instance["upgrade"];
	}

	/// <summary>
	/// List of items that have upgrade info.
	/// </summary>
	/// <remarks>Same order to %ItemData.ItemType</remarks>
	public static readonly string[] ITEM_IDS = new string[] {
		"ITEM_GLIDER",
		"ITEM_MAGNET",
		"ITEM_SHOE",
		"ITEM_SOCKS",
		"ITEM_VEST",
		"ITEM_MANGO_2X",
		"ITEM_HOURGLASS",
		"ITEM_FIRECRACKER",
	};

	public UpgradeInfo GetUpgradeInfo(ItemData.ItemType _item) {
		// The enum value indexes ITEM_IDS, so an ItemType with value 3 reads the ITEM_SOCKS row.
		// The two orders must match.
		string tableName		= m_table[ITEM_IDS[(int)_item], "REFERENCE_DATABASE"];

		UpgradeInfo info	= new UpgradeInfo();

		// An empty reference name, or a table that cannot be loaded (logged), returns an
		// UpgradeInfo with no arrays filled in.
		if (!string.IsNullOrEmpty(tableName)) {
			var itemTable = Database.instance[tableName];

			if (null != itemTable) {
				info = new UpgradeInfo();

				var names			= new System.Collections.Generic.List<string>();
				var descriptions	= new System.Collections.Generic.List<string>();
				var durations		= new System.Collections.Generic.List<float>();
				var costs			= new System.Collections.Generic.List<int>();

				foreach (string row in itemTable.rows){
					names.Add(itemTable[row, "NAME_KEY"]);
					descriptions.Add(itemTable[row, "LOCALISED_DESCRIPTION_KEY"]);
					durations.Add(itemTable.GetFloat(row, "UPGRADE_DURATION"));
					costs.Add(itemTable.GetInt(row, "COST"));
				}

				info.names			= names.ToArray();
				info.descriptions	= descriptions.ToArray();
				info.durations		= durations.ToArray();
				info.costs			= costs.ToArray();
			}

			else {
				UnityEngine.Debug.LogWarning("Cannot load upgrade info database: " + tableName);
			}
		}

		return info;
	}
}
