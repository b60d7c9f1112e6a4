using System.Collections.Generic;
using UnityEngine;
using ZenvaVio;

/// <summary>
/// The game's tables, read from CSV text assets in Resources and kept once loaded.
/// </summary>
public class Database : Singleton<Database>
{
	Dictionary<string, CsvTable> m_tables = new Dictionary<string, CsvTable>();

	/// <summary>
	/// The table of that name, loaded on first use; null when there is no such table.
	/// </summary>
	public CsvTable this[string _name]
	{
		get {
			CsvTable table;
			return m_tables.TryGetValue(_name, out table) ? table : LoadTable(_name);
		}
	}

	public CsvTable LoadTable(string _name)
	{
		TextAsset asset = Resources.Load(_name) as TextAsset;
		if (null == asset) {
			Debug.LogWarning("Table not found: " + _name);
			return null;
		}
		return m_tables[_name] = new CsvTable(asset.text);
	}
}
