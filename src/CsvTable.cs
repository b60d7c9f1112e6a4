using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A table read from CSV text: the first line names the columns, the first column holds the row
/// keys. Cells hold no commas; array cells separate their values with '|'.
/// </summary>
public class CsvTable
{
	Dictionary<string, string[]> m_cells = new Dictionary<string, string[]>();
	Dictionary<string, int> m_columns = new Dictionary<string, int>();

	/// <summary>
	/// The row keys, in table order.
	/// </summary>
	public string[] rows { get; private set; }

	public CsvTable(string _text)
	{
		var keys = new List<string>();
		string[] header = null;
		foreach (string line in _text.Split('\n')) {
			if (0 == line.Trim().Length) {
				continue;
			}
			string[] cells = line.Split(',');
			for (int i = 0; i < cells.Length; ++i) {
				cells[i] = cells[i].Trim();
			}
			if (null == header) {
				header = cells;
				for (int i = 1; i < header.Length; ++i) {
					m_columns[header[i]] = i;
				}
			} else {
				keys.Add(cells[0]);
				m_cells[cells[0]] = cells;
			}
		}
		rows = keys.ToArray();
	}

	/// <summary>
	/// The cell's text; null when the row or the column does not exist.
	/// </summary>
	public string this[string _row, string _column]
	{
		get {
			string[] cells;
			int column;
			if (m_cells.TryGetValue(_row, out cells) && m_columns.TryGetValue(_column, out column) && column < cells.Length) {
				return cells[column];
			}
			return null;
		}
	}

	public int GetInt(string _row, string _column)
	{
		int value;
		int.TryParse(this[_row, _column], NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public float GetFloat(string _row, string _column)
	{
		float value;
		float.TryParse(this[_row, _column], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	/// <summary>
	/// "TRUE" (any case) or "1" is true.
	/// </summary>
	public bool GetBool(string _row, string _column)
	{
		string text = this[_row, _column];
		return "1" == text || string.Equals(text, "true", System.StringComparison.OrdinalIgnoreCase);
	}

	public int[] GetIntArray(string _row, string _column)
	{
		string text = this[_row, _column];
		if (string.IsNullOrEmpty(text)) {
			return new int[0];
		}
		string[] parts = text.Split('|');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; ++i) {
			int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]);
		}
		return values;
	}
}
