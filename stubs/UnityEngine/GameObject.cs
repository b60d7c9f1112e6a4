// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour with their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[SerializeField] private string m_tag = "Untagged";
		[SerializeField] private int m_layer;
		[SerializeField] private bool m_isStatic;
		private bool m_activeSelf;
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy, prefabRoot;
		internal bool isPrefab { get { return transform.root.gameObject.prefabRoot; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool active)
		{
			this.name = name;
			m_activeSelf = active;
			AddComponentRaw(typeof(Transform));
			PlayerLoop.sceneObjects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// There is no range check here; Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public bool isStatic { get { return m_isStatic; } set { m_isStatic = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !isPrefab && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// An undefined tag simply compares unequal here, with no message; Unity logs an error for
		/// it.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			if (value == m_activeSelf) return;
			bool was = activeInHierarchy;
			if (!value && was) PlayerLoop.Deactivate(this);
			m_activeSelf = value;
			if (value && activeInHierarchy) PlayerLoop.Activate(this);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				GameObject root = PlayerLoop.sceneObjects.FirstOrDefault(g => g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				Transform t = root ? root.transform.Find(string.Join("/", parts.Skip(1))) : null;
				return parts.Length == 1 ? root : (t && t.gameObject.activeInHierarchy ? t.gameObject : null);
			}
			return PlayerLoop.sceneObjects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>
		/// Nothing stops a second Transform, or a second copy of a [DisallowMultipleComponent]
		/// type; Unity refuses such an add, logs an error and returns null.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null) AddComponent(req.type);
			Component c = AddComponentRaw(type);
			if (activeInHierarchy) PlayerLoop.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && t.gameObject.activeInHierarchy) return c;
			}
			return default(T);
		}

		public void SendMessage(string method, object value = null) { PlayerLoop.SendToAll(this, method, value, false); }
		public void BroadcastMessage(string method, object value = null) { PlayerLoop.SendToAll(this, method, value, true); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }
		public void BroadcastMessage(string method, object value = null) { gameObject.BroadcastMessage(method, value); }

		// The Unity 4 shortcuts to a GameObject's built-in components.
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken)
				{
					if (value) PlayerLoop.Enable(this);
					else PlayerLoop.Disable(this);
				}
			}
		}
		internal bool awoken, onEnabled, started;
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)PlayerLoop.Call(this, methodName, value == null ? new object[0] : new[] { value });
			return routine == null ? null : PlayerLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.Where(c => c.root == routine).ToArray()) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { StartCoroutine(PlayerLoop.Delayed(this, methodName, time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(PlayerLoop.Delayed(this, methodName, time, repeatRate)); }
		public void CancelInvoke() { foreach (Coroutine c in coroutines.Where(c => c.invoke != null).ToArray()) c.Stop(); }
		public void CancelInvoke(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.invoke == methodName).ToArray()) c.Stop(); }
		public bool IsInvoking(string methodName) { return coroutines.Any(c => c.invoke == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal string methodName, invoke;
		internal bool done;
		internal void Stop() { done = true; owner.coroutines.Remove(this); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
