/*
 * Wraps the training table loaded through Database.LoadTable and answers per-row lookups: a
 * description, target and reward integer arrays, and a Game Center achievement id. If the table
 * failed to load, the getters return null, except the description, which returns an empty string.
 */
using UnityEngine;
using ZenvaVio;

public class TrainingDb : Singleton<TrainingDb> {

	#region Const

	private const string TABLE_NAME = "training";

	// column
	private const string DESCRIPTION_COLUMN =	"DESCRIPTIONS";
	private const string TARGETS_COLUMN		=	"TARGETS";
	private const string REWARDS_COLUMN		=	"REWARDS";
	private const string GAMECENTER_ID		=   "GAMECENTER";
	private const string NULL_GAMECENTER_ID =   "NULL";

	#endregion

	#region Private

	private CsvTable m_table;

	#endregion

	#region Property

	/// <summary>
	/// The table's row keys, which the getters take as _id.
	/// </summary>
	public string[] ids { 
		get {
			if (null != m_table) {
				return m_table.rows;
			}

			return null;
		}
	}

	#endregion

	#region Member Function

	public TrainingDb () {
		m_table = Database.instance.LoadTable(TABLE_NAME); 
	}

	public string GetDescription (string _id) {
		if (null != m_table) {
			return m_table[_id, DESCRIPTION_COLUMN];
		}

		return string.Empty;
	}

	public int[] GetTargets (string _id) {
		if (null != m_table) {
			return m_table.GetIntArray(_id, TARGETS_COLUMN);
		}

		return null;
	}

	public int[] GetRewards (string _id) {
		if (null != m_table) {
			return m_table.GetIntArray(_id, REWARDS_COLUMN);
		}

		return null;
	}

	public string GetGameCenterAchievementID (string _id) {
		if (null == m_table) {
			return null;
		}

		string id = m_table[_id, GAMECENTER_ID];

		// The literal NULL in the GAMECENTER column marks a row with no achievement, and it is
		// returned as null.
		if (id == NULL_GAMECENTER_ID) {
			return null;
		}

		return id;
	}

	#endregion
}
