// Replacement for the Parse SDK: the rows of every class, kept in one JSON file on this machine instead of the cloud.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Parse
{
	internal static class ParseStore
	{
		/// <summary>Class name to its rows; each row maps a field name to its value and holds "objectId".</summary>
		private static Dictionary<string, List<Dictionary<string, object>>> ms_classes;
		private static readonly object ms_lock = new object();

		private static string filePath
		{
			get { return Path.Combine(Application.persistentDataPath, "parse_store.json"); }
		}

		/// <summary>Copies of the class's rows, in the order they were created.</summary>
		public static List<Dictionary<string, object>> Rows(string className)
		{
			lock (ms_lock)
			{
				return GetClass(className).Select(r => new Dictionary<string, object>(r)).ToList();
			}
		}

		/// <summary>Writes the changed fields into the row (added when isNew) and the file; false when an old row is missing.</summary>
		public static bool Save(string className, string objectId, bool isNew, IDictionary<string, object> changes)
		{
			lock (ms_lock)
			{
				List<Dictionary<string, object>> rows = GetClass(className);
				Dictionary<string, object> row = rows.Find(r => (string)r["objectId"] == objectId);
				if (row == null)
				{
					if (!isNew)
					{
						return false;
					}
					row = new Dictionary<string, object> { { "objectId", objectId } };
					rows.Add(row);
				}
				foreach (var change in changes)
				{
					row[change.Key] = change.Value;
				}
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
				File.WriteAllText(filePath, JsonSerializer.Serialize(ms_classes, new JsonSerializerOptions { WriteIndented = true }));
				return true;
			}
		}

		private static List<Dictionary<string, object>> GetClass(string className)
		{
			if (ms_classes == null)
			{
				ms_classes = File.Exists(filePath)
					? JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, JsonElement>>>>(File.ReadAllText(filePath))
						.ToDictionary(c => c.Key, c => c.Value.Select(r => r.ToDictionary(f => f.Key, f => FromJson(f.Value))).ToList())
					: new Dictionary<string, List<Dictionary<string, object>>>();
			}
			List<Dictionary<string, object>> rows;
			if (!ms_classes.TryGetValue(className, out rows))
			{
				rows = ms_classes[className] = new List<Dictionary<string, object>>();
			}
			return rows;
		}

		private static object FromJson(JsonElement value)
		{
			long number;
			switch (value.ValueKind)
			{
				case JsonValueKind.String: return value.GetString();
				case JsonValueKind.Number: return value.TryGetInt64(out number) ? (object)number : value.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
