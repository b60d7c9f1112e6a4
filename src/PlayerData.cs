/// <summary>
/// The player's progress.
/// </summary>
[System.Serializable]
public class PlayerData
{
	public string name = string.Empty;
	public int currency;
	public int highScore;
	public int lastHighScore;
	public int lastScore;
	public int totalScore;
	/// <summary>
	/// Zero-based: level 0 is shown as level 1.
	/// </summary>
	public int level;
	/// <summary>
	/// Upgrade tier of each upgradable item, in ItemData.UpgradableTypes order.
	/// </summary>
	public int[] itemUpgrades = new int[] { 1, 1, 1, 1, 1, 1, 1, 1 };
	public bool hasExtraTime;

	/// <summary>
	/// Experience is the score earned over all runs.
	/// </summary>
	public int xp
	{
		get { return totalScore; }
	}
}
