// Stand-in for the Chartboost SDK: the interstitial events, never raised since no ad is ever cached or shown.
using System;

#pragma warning disable 0067
namespace Chartboost
{
	public static class CBManager
	{
		public static event Action<string> didFailToLoadInterstitialEvent;
		public static event Action<string> didCacheInterstitialEvent;
		public static event Action<string> didShowInterstitialEvent;
	}
}
