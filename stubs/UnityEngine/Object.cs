// Stand-in for the Unity engine: Object (destroyed objects equal null), Instantiate, Destroy, Find, the script attributes and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[SerializeField] private string m_name = "";
		internal bool destroyed;
		static int s_nextId;
		readonly int m_id = ++s_nextId;

		public string name
		{
			get { var c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : m_name; }
			set { var c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else m_name = value; }
		}
		public int GetInstanceID() { return m_id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a)) return !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && !Alive(this)); }
		public override int GetHashCode() { return m_id; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) PlayerLoop.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) PlayerLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		internal virtual void OnCloned() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
		/// <summary>
		/// Requires a public parameterless constructor through the new() constraint, which Unity's
		/// CreateInstance&lt;T&gt; does not demand.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>Where the log goes; the host may silence it or send it to a file.</summary>
		public static System.IO.TextWriter log = Console.Error;
		static void Write(string kind, object message) { log?.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context is ignored here; Unity uses it to point at that object from the log entry.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
		public static void Assert(bool condition, string message) { if (!condition) Write("Assertion failed: ", message); }
	}

	/// <summary>
	/// Instantiate: clones a GameObject hierarchy (or a lone asset), copying public and [SerializeField] fields, deep-copying
	/// serializable classes and re-pointing references into the cloned hierarchy at the clones.
	/// </summary>
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			PlayerLoop.suspendMessages++;
			GameObject root;
			try
			{
				root = CreateShells(srcGo, null, map);
				foreach (var pair in map.ToArray()) CopyFields((Object)pair.Key, (Object)pair.Value, map);
				foreach (var pair in map.ToArray()) ((Object)pair.Value).OnCloned();
			}
			finally { PlayerLoop.suspendMessages--; }
			root.name = srcGo.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			PlayerLoop.Activate(root);
			return (Object)map[original];
		}

		static GameObject CreateShells(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParentRaw(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				map[c] = go.AddComponentRaw(c.GetType());
			}
			for (int i = 0; i < src.transform.childCount; i++) CreateShells(src.transform.GetChild(i).gameObject, go.transform, map);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_fields)
			{
				FieldInfo[] fields;
				if (s_fields.TryGetValue(type, out fields)) return fields;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
							list.Add(f);
				return s_fields[type] = list.ToArray();
			}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object)
			{
				if (!(Object)v) return null;
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList && t.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(CopyValue(e, map));
				return list;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType)
			{
				if (map.TryGetValue(v, out mapped)) return mapped;
				// As Unity's serializer: a class without a parameterless constructor is made without running one.
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				CopyFields(v, copy, map);
				map.Remove(v);
				return copy;
			}
			// Any struct is copied field by field here, even one without [Serializable], which
			// Unity's serializer would leave at its default in the clone.
			if (t.IsValueType)
			{
				object copy = v;
				CopyFields(v, copy, map);
				return copy;
			}
			// A class that is neither a Unity object, an array, a generic list nor [Serializable]
			// is returned as is, so clone and original share one instance, unlike Unity, where
			// such a field is not copied and keeps the clone's own initial value.
			return v;
		}
	}
}
