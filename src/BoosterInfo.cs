/// <summary>
/// One booster's tiers: parallel arrays, index 0 is tier 1.
/// </summary>
public class BoosterInfo
{
	public string[] names;
	public string[] descriptions;
	public int[] costs;
	/// <summary>
	/// The effect's size: the rocket's distance, the extra time's seconds.
	/// </summary>
	public float[] values;
}
