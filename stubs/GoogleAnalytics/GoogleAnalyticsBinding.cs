// Stand-in for the Google Analytics plugin: nothing is sent; each call is only logged.
using UnityEngine;

public static class GoogleAnalyticsBinding
{
	public static void Initialize(string trackingId, bool debug)
	{
		Debug.Log("GoogleAnalytics: Initialize " + trackingId + " " + debug);
	}

	public static void StartSession()
	{
		Debug.Log("GoogleAnalytics: StartSession");
	}

	public static void EndSession()
	{
		Debug.Log("GoogleAnalytics: EndSession");
	}

	public static void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("GoogleAnalytics: SendEvent " + category + " " + action + " " + label + " " + value);
	}
}
