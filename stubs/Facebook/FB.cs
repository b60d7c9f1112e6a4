// Stand-in for the Facebook SDK: sign-in succeeds only for the local profile in a settings file, and the Graph API answers from it.
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET }

	public class FBResult
	{
		public FBResult(string text, string error) { Text = text; Error = error; }

		public string Text { get; private set; }
		/// <summary>Null when the call succeeded.</summary>
		public string Error { get; private set; }
	}

	/// <summary>
	/// The profile is a JSON file {"id":"...","name":"...","friends":[{"id":"...","name":"..."}]} named by the environment
	/// variable FACEBOOK_PROFILE, else facebook_profile.json in Application.persistentDataPath. Every answer comes at once.
	/// </summary>
	public static class FB
	{
		private static JsonNode ms_profile;

		public static bool IsLoggedIn { get { return null != ms_profile; } }
		public static string UserId { get { return IsLoggedIn ? (string)ms_profile["id"] : string.Empty; } }

		public static void Init(InitDelegate onInitComplete)
		{
			onInitComplete();
		}

		/// <summary>Signs in as the profile of the settings file; without the file, the callback gets an error.</summary>
		public static void Login(string scope, FacebookDelegate callback)
		{
			string path = Environment.GetEnvironmentVariable("FACEBOOK_PROFILE");
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Application.persistentDataPath, "facebook_profile.json");
			}
			if (!File.Exists(path))
			{
				Debug.Log("FB.Login refused: no profile at " + path);
				callback(new FBResult(null, "Login refused: no Facebook profile at " + path));
				return;
			}
			ms_profile = JsonNode.Parse(File.ReadAllText(path));
			Debug.Log("FB.Login (" + scope + ") as " + UserId);
			callback(new FBResult(string.Empty, null));
		}

		public static void Logout()
		{
			ms_profile = null;
		}

		/// <summary>Answers "/me" with {"id","name"} and "/me/friends" with {"data":[friends]}.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			JsonNode answer = null;
			if (!IsLoggedIn)
			{
				callback(new FBResult(null, "Not logged in."));
				return;
			}
			if ("/me" == query)
			{
				answer = new JsonObject { ["id"] = UserId, ["name"] = (string)ms_profile["name"] };
			}
			else if ("/me/friends" == query)
			{
				answer = new JsonObject { ["data"] = null != ms_profile["friends"] ? ms_profile["friends"].DeepClone() : new JsonArray() };
			}
			callback(null != answer ? new FBResult(answer.ToJsonString(), null) : new FBResult(null, "Unsupported query " + query));
		}
	}
}
