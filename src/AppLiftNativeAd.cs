/// <summary>
/// Wrapper of the AppLift native ad service; nothing in the game calls it.
/// </summary>
public class AppLiftNativeAd : ZenvaVio.SingletonBehaviour<AppLiftNativeAd>
{
}
