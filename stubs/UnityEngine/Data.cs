// Stand-in for the Unity engine: PlayerPrefs kept in a file of Application.persistentDataPath, and Resources read from the project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_values == null)
					s_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				return s_values;
			}
		}

		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public static class Resources
	{
		/// <summary>The project's Resources folder, copied beside the build; GAME_RESOURCES_DIR may point elsewhere.</summary>
		public static string root
		{
			get { return Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		/// <summary>Text and data files come back as TextAsset; art and sounds are blank placeholders named after the path.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (s_cache.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*") : new string[0];
			// Unity's Resources.Load gives null for a path with no asset. Here a missing file
			// still yields a blank AudioClip when the path starts with Audio, or a 1x1 Texture2D
			// otherwise.
			if (files.Length > 0)
			{
				byte[] bytes = File.ReadAllBytes(files[0]);
				// Any matching file becomes a TextAsset, whatever its extension, including images
				// and sounds; Unity loads those as their imported asset types.
				asset = new TextAsset { bytes = bytes, text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') };
			}
			else if (path.StartsWith("Audio"))
				asset = new AudioClip();
			else
				asset = new Texture2D(1, 1);
			asset.name = name;
			return s_cache[path] = asset;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}
}
