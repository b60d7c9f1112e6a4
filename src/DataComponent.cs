/// <summary>
/// Base of the level pieces (floors and their patches).
/// </summary>
public class DataComponent : ZenvaVio.CustomBehaviour
{
}
