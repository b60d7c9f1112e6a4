using ZenvaVio;

/// <summary>
/// Each pickup of the configured item type adds exactly one point.
/// </summary>
public class GetXItemAchievement : ItemAchievement
{
	protected override void OnTargetItemCollected(ItemData _item)
	{
		//increase 1 point per pickup
		IncreaseProgress(1);
	}
}
