#pragma warning disable 0219,0414
using UnityEngine;
using System;
using System.Net;
using ZenvaVio;

/// <summary>
/// Static helpers for saved data version, connectivity checks and sharing. The static constructor
/// runs once, on first use of any member.
/// </summary>
public class SystemUtils
{
#region Constants
	public const int VERSION_MAJOR = 1;
	public const int VERSION_MINOR = 2;
	public const int REVISION = 0;

	const string VERSION_MAJOR_KEY = "app_version_major";
	const string VERSION_MINOR_KEY = "app_version_minor";
	const string REVISION_KEY = "app_revision";
#endregion

#region Delegate
	public delegate void SNSCallback (bool result);
	static SNSCallback s_callback;
#endregion

#region Properties
	public static AppVersion appVersion { get; private set; }
#endregion

#region Constructor
	static SystemUtils ()
	{
		// Load version data
		AppVersion tempVersion;
		// Missing keys fall back to 1.0.0, so a fresh install reads as version 1.0.0 rather than
		// the current 1.2.0.
		tempVersion.major  = PlayerPrefs.GetInt (VERSION_MAJOR_KEY, 1);
		tempVersion.minor  = PlayerPrefs.GetInt (VERSION_MINOR_KEY, 0);
		tempVersion.revision = PlayerPrefs.GetInt (REVISION_KEY, 0);
		appVersion = tempVersion;

		Debug.Log ("App version: " + new AppVersion(1, 2, 0));
		Debug.Log ("Saved data version: " + appVersion);
	}
#endregion

#region Public methods
	/// <summary>
	/// Writes the current version to PlayerPrefs and updates appVersion so both agree without
	/// reloading.
	/// </summary>
	public static void SaveVersion()
	{
		AppVersion tempVersion;
		tempVersion.major  = 1;
		tempVersion.minor  = 2;
		tempVersion.revision = 0;
		PlayerPrefs.SetInt (VERSION_MAJOR_KEY, tempVersion.major);
		PlayerPrefs.SetInt (VERSION_MINOR_KEY, tempVersion.minor);
		PlayerPrefs.SetInt (REVISION_KEY, tempVersion.revision);
		appVersion = tempVersion;
	}

	/// <summary>
	/// Returns at most the first 80 characters of a 2xx response body, or an empty string on any
	/// exception, timeout or non-2xx status.
	/// </summary>
	public static string GetHtmlFromUri(string _uri)
	{
		string html = string.Empty;
		try {
			System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_uri);
			// Timeout is in milliseconds, so a request waits up to 5 seconds.
			req.Timeout = 5000;
			using (System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)req.GetResponse()) {
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if(isSuccess) {
					using(System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream())) {
						// A single Read may return fewer than 80 chars; unread slots stay '\0' and
						// are still appended, so the result is always 80 chars long when the body
						// was read.
						char[] cs = new char[80];
						sr.Read(cs, 0, cs.Length);
						foreach(char ch in cs) {
							html += ch;
						}
					}
				}
			}
		} catch(System.Exception e) {
			Debug.LogWarning(e);
		}
		return html;
	}

	// -1 = Error Data Connection
	// 0 = No Connection
	// 1 = Connected
	public static int CheckInternetConnectivityStatus(string _uri = "http://google.com")
	{
		// Status comes from the first 80 characters only, so the marker must appear within them to
		// report 1.
		string html = GetHtmlFromUri (_uri);
		int status = 0;
		if(string.IsNullOrEmpty(html)) {
			status = -1;
		}else {
			if(!html.Contains("schema.org/WebPage")){
				status = 0;
			}else{
				status = 1;
			}
		}
		return status;
	}

	[MonoPInvokeCallback (typeof(SNSCallback))]
	static void OnSNSCallback (bool result)
	{
		// The callback is cleared before invoking so it fires once per share, even if it starts
		// another share.
		if (s_callback != null) {
			SNSCallback callback = s_callback;
			s_callback = null;
			callback (result);
		}
	}

	public static bool ShareLine (string message, SNSCallback callback)
	{
		// EscapeURL encodes spaces as '+', which are then rewritten to %20 for the URL.
		string escapedURL = WWW.EscapeURL (message);
		string urlPath = @"http://line.me/R/msg/text/?" + escapedURL.Replace ("+", "%20");
		Debug.Log (urlPath);
		Application.OpenURL (urlPath);
		// Reports success as soon as the URL is opened, not when the message is actually sent.
		if (callback != null) {
			callback.Invoke (true);
		}
		return true;
	}

	public static bool HasSNSOfType (SocialNetworkType type)
	{
		return IsTypeAvailable((int)type);
	}

	public static TimeSpan ComputeEpochTime (DateTime _dateTime)
	{
		// Result is measured from the Unix epoch; e.g. 1970-01-02 00:00 UTC gives one day.
		return _dateTime.ToUniversalTime() - new DateTime(1970/*1-1-1970*/,1,1);
	}

	public static string GetAdvertisingID()
	{
		return "C333F642-DBAE-4771-B91A-4128A83821C2";
	}
    public static string GetOSVersion()
    {
        return "7.1";
    }
    public static string GetDeviceModel()
    {
        return "Android";
    }
	public readonly static string[] DEIVCE_LANGUAGES = new string[]{"en", "zh_tw", "zh_cn", "ja_jp", "th_th", "in_id"};

	public static string GetDeviceLanguage()
	{
		string lang = string.Empty;
		using( AndroidJavaClass javaClass = new AndroidJavaClass("java.util.Locale") ){
			using( AndroidJavaObject local = javaClass.CallStatic<AndroidJavaObject>("getDefault") ){
				// Lowercased Locale.toString, e.g. "zh_TW" becomes "zh_tw", matching the
				// DEIVCE_LANGUAGES entries.
				lang = local.Call<string>("toString").ToLower();
				Debug.LogWarning("current lang = " + lang);
			}
		}
		return lang;
	}
    public static bool ShareAndroid(string message, SNSCallback callback)
    {
        // Stored before the Java call so OnAndroidShareCallback can deliver the result later.
        s_callback = callback;
        bool success = false;
        using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = unityActivity.GetStatic<AndroidJavaObject> ("currentActivity")) {
                success = jo.Call<bool>("Share", message);
                Debug.Log ("Share Android successful: " + (success ? "true" : "false"));
            }
        }
        return success;
    }

    /// <summary>
    /// Entry point for the Java side to report the share result; forwards to the one-shot callback.
    /// </summary>
    public static void OnAndroidShareCallback(bool result)
    {
        OnSNSCallback (result);
	}

	public static bool IsTypeAvailable(int type)
	{
		return true;
	}

	public static bool IsFBInstalled()
	{
		bool FBinstalled = false;
		using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = unityActivity.GetStatic<AndroidJavaObject> ("currentActivity")) {
				FBinstalled = jo.Call<bool>("IsFBInstalled");
				Debug.Log ("Android FB App is installed? " + (FBinstalled ? "YES" : "NO"));
			}
		}
		return FBinstalled;
	}
#endregion
}
