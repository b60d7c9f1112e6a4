// Replacement for the Parse SDK: a row of a Parse class, saved to the local store (ParseStore) instead of the cloud.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		/// <summary>Class name to the subclass that query results are made of.</summary>
		private static readonly Dictionary<string, Type> ms_subclasses = new Dictionary<string, Type>();

		private string m_className;
		private readonly Dictionary<string, object> m_data = new Dictionary<string, object>();
		private readonly HashSet<string> m_dirtyKeys = new HashSet<string>();

		protected ParseObject()
		{
			m_className = GetClassName(GetType());
		}

		public static void RegisterSubclass<T>() where T : ParseObject, new()
		{
			ms_subclasses[GetClassName(typeof(T))] = typeof(T);
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public string ObjectId { get; set; }

		/// <summary>True until the object is first saved, and while it holds changes not yet saved.</summary>
		public bool IsDirty
		{
			get { return string.IsNullOrEmpty(ObjectId) || m_dirtyKeys.Count > 0; }
		}

		public object this[string key]
		{
			get { return m_data[key]; }
			set
			{
				m_data[key] = value;
				m_dirtyKeys.Add(key);
			}
		}

		/// <summary>The value of the field that the subclass property's [ParseFieldName] names; default when unset.</summary>
		protected T GetProperty<T>(string propertyName)
		{
			object value;
			if (!m_data.TryGetValue(GetFieldName(propertyName), out value) || value == null)
			{
				return default(T);
			}
			return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
		}

		protected void SetProperty<T>(T value, string propertyName)
		{
			this[GetFieldName(propertyName)] = value;
		}

		/// <summary>Writes the changed fields; a new object gets its ObjectId. Completes at once.</summary>
		public Task SaveAsync()
		{
			bool isNew = string.IsNullOrEmpty(ObjectId);
			string objectId = isNew ? Guid.NewGuid().ToString("N").Substring(0, 10) : ObjectId;
			if (!ParseStore.Save(m_className, objectId, isNew, m_dirtyKeys.ToDictionary(k => k, k => m_data[k])))
			{
				return Task.FromException(new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found for update."));
			}
			ObjectId = objectId;
			m_dirtyKeys.Clear();
			return Task.CompletedTask;
		}

		/// <summary>An unchanged object holding a stored row, of the subclass registered for the class.</summary>
		internal static T FromRow<T>(string className, Dictionary<string, object> row) where T : ParseObject
		{
			Type type;
			if (!ms_subclasses.TryGetValue(className, out type))
			{
				type = typeof(T);
			}
			var obj = (ParseObject)Activator.CreateInstance(type, true);
			obj.m_className = className;
			obj.ObjectId = (string)row["objectId"];
			row.Remove("objectId");
			foreach (var field in row)
			{
				obj.m_data[field.Key] = field.Value;
			}
			return (T)obj;
		}

		internal static string GetClassName(Type type)
		{
			var attribute = type.GetCustomAttribute<ParseClassNameAttribute>();
			return attribute != null ? attribute.ClassName : type.Name;
		}

		private string GetFieldName(string propertyName)
		{
			PropertyInfo property = GetType().GetProperty(propertyName);
			var attribute = property != null ? property.GetCustomAttribute<ParseFieldNameAttribute>() : null;
			return attribute != null ? attribute.FieldName : propertyName;
		}
	}
}
