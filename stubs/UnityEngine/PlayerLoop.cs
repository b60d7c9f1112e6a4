// Stand-in for the Unity engine: the player loop (messages in Unity's order, coroutines, destruction), Time, Application and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Marks a static class of the game whose static Build() lays out one scene, as the editor's scene file would.
	/// The build order is the index given here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SceneAssetAttribute : Attribute
	{
		public readonly int index;
		public readonly string name;
		public SceneAssetAttribute(int index, string name) { this.index = index; this.name = name; }
	}

	/// <summary>Prefabs are assets: never awake, never found, kept across scene loads; Instantiate copies them into the scene.</summary>
	public static class Prefab
	{
		public static GameObject Make(GameObject root)
		{
			if (root.activeInHierarchy) PlayerLoop.Deactivate(root);
			root.prefabRoot = true;
			return root;
		}
		public static T Make<T>(T component) where T : Component { Make(component.gameObject); return component; }
	}

	internal static class PlayerLoop
	{
		internal static List<GameObject> sceneObjects = new List<GameObject>();
		internal static int suspendMessages;
		internal static bool inFixedUpdate;
		static List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> s_endOfFrame = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		internal static Action<bool> pendingLoad;
		internal static float fixedAccumulator;

		internal static MethodInfo Method(Type type, string name)
		{
			var key = (type, name);
			MethodInfo m;
			lock (s_methods)
			{
				if (s_methods.TryGetValue(key, out m)) return m;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				return s_methods[key] = m;
			}
		}

		/// <summary>Calls a message by name whatever its access; a coroutine message (IEnumerator Start) is started.</summary>
		internal static object Send(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour)) return null;
			object r = Call(c, name, args);
			if (r is IEnumerator && name != "StartCoroutine") StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
			return r;
		}

		internal static object Call(Component c, string name, object[] args)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] a = ps.Length == 0 ? null : ps.Select((p, i) => i < args.Length ? args[i] : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
			try { return m.Invoke(c, a); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			EngineHost.errors.Add(e);
			Debug.LogError(e);
		}

		internal static void SendToAll(GameObject go, string method, object value, bool children)
		{
			foreach (Component c in (children ? go.GetComponentsInChildren<Component>() : go.components.ToArray()))
				if (c is Behaviour) Send(c, method, value == null ? new object[0] : new[] { value });
		}

		static IEnumerable<Behaviour> Behaviours(GameObject root)
		{
			var list = new List<Behaviour>();
			Collect(root, list);
			return list;
		}
		static void Collect(GameObject go, List<Behaviour> list)
		{
			foreach (Component c in go.components) if (c is Behaviour) list.Add((Behaviour)c);
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Collect(t.gameObject, list);
		}

		/// <summary>A hierarchy becomes active: Awake then OnEnable, a script at a time.</summary>
		internal static void Activate(GameObject root)
		{
			if (suspendMessages > 0 || !root.activeInHierarchy) return;
			foreach (Behaviour b in Behaviours(root).ToArray()) Wake(b);
		}

		internal static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || suspendMessages > 0 || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.onEnabled) return;
			b.onEnabled = true;
			Send(b, "OnEnable");
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.onEnabled) return;
			b.onEnabled = false;
			Send(b, "OnDisable");
		}

		internal static void Deactivate(GameObject root)
		{
			if (!root.activeInHierarchy) return;
			foreach (Behaviour b in Behaviours(root).ToArray())
			{
				Disable(b);
				var mb = b as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				sceneObjects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			if (b != null)
			{
				Disable(b);
				var mb = b as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		static IEnumerable<Behaviour> Running()
		{
			foreach (GameObject go in sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
					{
						var b = c as Behaviour;
						if (b != null && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) yield return b;
					}
		}

		static void SendAll(string message)
		{
			foreach (Behaviour b in Running())
			{
				if (!b.started) continue;
				Send(b, message);
			}
		}

		/// <summary>One frame, in Unity's order.</summary>
		internal static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			foreach (Behaviour b in Running())
				if (!b.started) { b.started = true; Send(b, "Start"); }
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedUpdate = true;
				SendAll("FixedUpdate");
				inFixedUpdate = false;
				Physics.Step();
			}
			SendAll("Update");
			ResumeCoroutines(false);
			Animation.Advance();
			AudioSource.Advance();
			SendAll("LateUpdate");
			GUILayout.BeginFrame();
			SendAll("OnGUI");
			ResumeCoroutines(true);
			AudioSource.Mix();
			foreach (var pair in s_destroyQueue.ToArray())
				if (pair.Value <= Time.time) { s_destroyQueue.Remove(pair); DestroyNow(pair.Key); }
			if (pendingLoad != null)
			{
				Action<bool> load = pendingLoad;
				pendingLoad = null;
				load(true);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static IEnumerator Delayed(MonoBehaviour owner, string method, float time, float repeat)
		{
			yield return new WaitForSeconds(time);
			do
			{
				Send(owner, method);
				if (repeat >= 0f) yield return new WaitForSeconds(repeat);
			} while (repeat >= 0f);
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); co.Stop(); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitingOn = y;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				if (y is WaitForEndOfFrame) s_endOfFrame.Add(co);
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			if (endOfFrame)
			{
				Coroutine[] due = s_endOfFrame.ToArray();
				s_endOfFrame.Clear();
				foreach (Coroutine co in due) if (!co.done && co.owner) Step(co);
				return;
			}
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					foreach (Coroutine co in mb.coroutines.ToArray())
					{
						if (co.done || co.waitingOn is WaitForEndOfFrame) continue;
						object w = co.waitingOn;
						if (w is WaitForSeconds && Time.time < co.resumeAt) continue;
						if (w is Coroutine && !((Coroutine)w).done) continue;
						if (w is WWW && !((WWW)w).isDone) continue;
						Step(co);
					}
				}
			}
		}

		internal static void SendQuit()
		{
			foreach (GameObject go in sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) Send(c, "OnApplicationQuit");
		}
	}

	public static class Time
	{
		/// <summary>The fixed virtual clock: every frame lasts this long in real time, so runs repeat exactly.</summary>
		public const float FRAME = 1f / 30f;
		static float s_time, s_realtime;
		static int s_frameCount;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return PlayerLoop.inFixedUpdate ? fixedDeltaTime : FRAME * timeScale; } }
		/// <summary>
		/// Read inside FixedUpdate, this still gives the frame's time, unlike Unity, which returns
		/// Time.fixedTime there.
		/// </summary>
		public static float time { get { return s_time; } }
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get { return s_frameCount; } }
		internal static void BeginFrame()
		{
			s_frameCount++;
			s_time += FRAME * timeScale;
			s_realtime += FRAME;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		static List<KeyValuePair<SceneAssetAttribute, MethodInfo>> s_scenes;
		static int s_loadedLevel = -1;
		static string s_loadedLevelName = "";
		public static bool isQuitting { get; private set; }

		/// <summary>
		/// These are fixed values: the stub reports a Linux player outside the editor, whereas
		/// Unity reports where it actually runs.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Unity returns the player's data folder, while this stub returns the program's base
		/// directory.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string persistentDataPath
		{
			get
			{
				// The folder comes from the GAME_DATA_DIR environment variable, or else is a save
				// folder under the working directory, and it is created on each read. Unity picks
				// a per-platform folder instead.
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int levelCount { get { return Scenes.Count; } }

		static List<KeyValuePair<SceneAssetAttribute, MethodInfo>> Scenes
		{
			get
			{
				if (s_scenes == null)
				{
					s_scenes = new List<KeyValuePair<SceneAssetAttribute, MethodInfo>>();
					foreach (Type t in typeof(Application).Assembly.GetTypes())
						foreach (SceneAssetAttribute a in t.GetCustomAttributes(typeof(SceneAssetAttribute), false))
							s_scenes.Add(new KeyValuePair<SceneAssetAttribute, MethodInfo>(a, t.GetMethod("Build", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)));
				}
				return s_scenes;
			}
		}

		public static void LoadLevel(int index) { Queue(Scenes.FirstOrDefault(s => s.Key.index == index), false); }
		public static void LoadLevel(string name) { Queue(Scenes.FirstOrDefault(s => s.Key.name == name), false); }
		public static void LoadLevelAdditive(int index) { Queue(Scenes.FirstOrDefault(s => s.Key.index == index), true); }
		public static void LoadLevelAdditive(string name) { Queue(Scenes.FirstOrDefault(s => s.Key.name == name), true); }

		/// <summary>The load happens at the end of this frame, as in Unity.</summary>
		static void Queue(KeyValuePair<SceneAssetAttribute, MethodInfo> scene, bool additive)
		{
			if (scene.Key == null) { Debug.LogError("Level couldn't be loaded because it has not been added to the build settings."); return; }
			PlayerLoop.pendingLoad = delegate { Load(scene.Key, scene.Value, additive); };
		}

		static void Load(SceneAssetAttribute scene, MethodInfo build, bool additive)
		{
			if (!additive)
				foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
					if (go && go.transform.parent == null && !go.dontDestroy && !go.prefabRoot) PlayerLoop.DestroyNow(go);
			var before = new HashSet<GameObject>(PlayerLoop.sceneObjects);
			PlayerLoop.suspendMessages++;
			try { build.Invoke(null, null); }
			finally { PlayerLoop.suspendMessages--; }
			s_loadedLevel = scene.index;
			s_loadedLevelName = scene.name;
			if (!additive) EngineHost.loadedScenes.Clear();
			EngineHost.loadedScenes.Add(scene.name);
			GameObject[] loaded = PlayerLoop.sceneObjects.Where(g => !before.Contains(g) && g.transform.parent == null).ToArray();
			foreach (GameObject go in loaded) PlayerLoop.Activate(go);
			foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) PlayerLoop.Send(c, "OnLevelWasLoaded", scene.index);
		}

		public static void Quit()
		{
			// Unity's Quit ends the player, but here Quit only sends OnApplicationQuit and saves
			// PlayerPrefs, guarded so it happens once, and the process keeps running.
			if (isQuitting) return;
			isQuitting = true;
			PlayerLoop.SendQuit();
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}
}
