// Stand-in for the Unity engine: hosts these machines lack (Game Center, the Android bridge, downloads and asset bundles, immediate-mode GUI).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Game Center as a machine without it: nobody is signed in and signing in fails.</summary>
	public static class Social
	{
		public class LocalUser
		{
			public bool authenticated { get { return false; } }
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { Debug.Log("Social: Game Center is not available here"); callback(false); }
		}
		public static readonly LocalUser localUser = new LocalUser();
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: Game Center is not available here"); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("Social.ReportScore " + board + " " + score); callback(false); }
	}

	/// <summary>The Android bridge without a phone: calls are logged and answer new Java objects, empty strings (an unknown locale) or defaults.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_class;
		public AndroidJavaObject(string className, params object[] args) { m_class = className; Debug.Log("AndroidJavaObject: new " + className); }
		public void Call(string method, params object[] args) { Debug.Log("AndroidJavaObject: " + m_class + "." + method + "(" + string.Join(", ", args) + ")"); }
		public T Call<T>(string method, params object[] args)
		{
			Call(method, args);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_class + "." + method + "()")
				: typeof(T) == typeof(string) ? (T)(object)"" : default(T);
		}
		public void CallStatic(string method, params object[] args) { Call(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return Call<T>(method, args); }
		public T GetStatic<T>(string field)
		{
			Debug.Log("AndroidJavaObject: " + m_class + "." + field);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_class + "." + field) : default(T);
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	/// <summary>Downloads: file: URLs read local files, anything else fails with an error (there is no network).</summary>
	public class WWW : IDisposable
	{
		public readonly string url;
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url.StartsWith("file:") ? url.Substring(5) : null;
			if (path == null) error = "Could not resolve host";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else bytes = File.ReadAllBytes(path);
		}
		public AssetBundle assetBundle { get { return bytes == null ? null : new AssetBundle { mainAsset = new TextAsset { text = text, bytes = bytes } }; } }
		public Texture2D texture { get { return new Texture2D(1, 1); } }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}

	/// <summary>Immediate-mode GUI of the test scenes: nothing is drawn; the host presses a button by its label.</summary>
	public static class GUILayout
	{
		static readonly HashSet<string> s_pressed = new HashSet<string>(), s_next = new HashSet<string>();
		/// <summary>The labels shown by the last OnGUI pass.</summary>
		public static readonly List<string> shown = new List<string>();
		public static void Press(string label) { s_next.Add(label); }
		internal static void BeginFrame()
		{
			s_pressed.Clear();
			s_pressed.UnionWith(s_next);
			s_next.Clear();
			shown.Clear();
		}
		public static bool Button(string text) { shown.Add(text); return s_pressed.Remove(text); }
		public static void Label(string text) { shown.Add(text); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}
}
