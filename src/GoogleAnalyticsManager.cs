/*
 * Keeps one persistent Google Analytics tracker across scenes and maps the app lifecycle to
 * sessions. A session starts on creation and on resume, and ends on pause and on quit. The started
 * flag stops pause and resume from opening or closing a session twice. Custom events pass straight
 * through SendEvent.
 */
using UnityEngine;
using System;

public class GoogleAnalyticsManager : ZenvaVio.SingletonBehaviour<GoogleAnalyticsManager> {	
	private const String s_applicationTrackingID 	= "UA-00000000-0";
	
	/// <summary>
	/// Stops sessions starting or ending twice across pause and resume.
	/// </summary>
	private bool			m_sessionStarted		= false;
	
/////////////////////////////////////////////////
// MonoBehaviours
	
	void Awake() {
		Debug.Log("========== Awake =============");
		DontDestroyOnLoad(gameObject);
		
		// Initializing the tracker (using the TrackingID)
		GoogleAnalyticsBinding.Initialize(s_applicationTrackingID, true);
		// On a freshly created object the flag is still false here, so a session starts right
		// after initialization.
		Debug.Log("========== sessionStarted =============: " + m_sessionStarted.ToString());
		if (false == m_sessionStarted) {
			Debug.Log("========== StartSession =============");
			GoogleAnalyticsBinding.StartSession();
			m_sessionStarted = true;
		}
	}

	void OnApplicationPause(bool paused) {
		Debug.Log("========== Pause =============: " + paused.ToString());
		Debug.Log("========== sessionStarted =============: " + m_sessionStarted.ToString());
		if (true == paused) {
			if (true == m_sessionStarted) {
				Debug.Log("========== EndSession =============");
				GoogleAnalyticsBinding.EndSession();
				m_sessionStarted = false;
			}
		} else{
			if (false == m_sessionStarted) {
				Debug.Log("========== StartSession =============");
				GoogleAnalyticsBinding.StartSession();
				m_sessionStarted = true;
			}
		}
	}
	
	public override void OnApplicationQuit() {
		// terminate the session
		GoogleAnalyticsBinding.EndSession();
		base.OnApplicationQuit();
	}

	public void SendEvent(string category, string action, string label, long value) {
		GoogleAnalyticsBinding.SendEvent(category, action, label, value);
	}
}
