// Stand-in for the Chartboost SDK: no ad network here, so nothing is cached or shown; each call is only logged.
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init()
		{
			Debug.Log("Chartboost: init");
		}

		public static void cacheInterstitial(string location)
		{
			Debug.Log("Chartboost: cacheInterstitial " + location);
		}

		public static void showInterstitial(string location)
		{
			Debug.Log("Chartboost: showInterstitial " + location);
		}

		/// <summary>False: no ad is on screen to take the back press.</summary>
		public static bool onBackPressed()
		{
			Debug.Log("Chartboost: onBackPressed");
			return false;
		}
	}
}
