/*
 * Reads the speed table into two parallel lists in row order. Entry i of distances is the row key
 * parsed as an integer, and entry i of speeds is that row's SPEED value.
 */
using System.Collections.Generic;
using ZenvaVio;

/// <summary>
/// Contains information about the world speed by monitoring the player traveled distance
/// </summary>
public class SpeedDb : Singleton<SpeedDb> {

	#region Constant

	private const string TABLE_NAME = "speed";

	private const string SPEED_COL = "SPEED";

	#endregion

	#region Property

	public List<int>	distances	{ get { return m_distances; } }
	public List<float>	speeds		{ get { return m_speeds;	} }

	#endregion

	#region Private

	List<int>	m_distances = new List<int>();
	List<float> m_speeds	= new List<float>();

	#endregion

	#region Member Function

	public SpeedDb () {
		var table = Database.instance[TABLE_NAME];

		for (int i = 0; i < table.rows.Length; ++i) {
			var distance	= 0;
			var speed		= 0f;

			var rowKey = table.rows[i];
			
			// A key that does not parse leaves distance at 0, and the row is still added, so both
			// lists stay the same length.
			int.TryParse(rowKey, out distance);
			speed = table.GetFloat(rowKey, SPEED_COL);
			
			m_distances.Add(distance);
			m_speeds.Add(speed);
		}
	}

	#endregion
}
