// Stand-in for the Unity engine: the host's side of the player (what the phone's launcher does): start scene 0, run frames, quit, restart.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Exceptions thrown by the game's scripts; the player logs them and goes on, as Unity does.</summary>
		public static List<Exception> errors = new List<Exception>();
		/// <summary>The scenes loaded now, the single one first and the additive ones after it.</summary>
		public static List<string> loadedScenes = new List<string>();

		/// <summary>Starts the player as if just launched: fresh engine and game state, then scene 0. dataDir sets GAME_DATA_DIR.</summary>
		public static void Boot(string dataDir = null)
		{
			if (dataDir != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			ResetStatics();
			Application.LoadLevel(0);
			RunPendingLoad();
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !Application.isQuitting; i++) PlayerLoop.Frame();
		}

		/// <summary>Runs frames until the condition holds or the frame budget is spent; tells whether it held.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>The process ends: OnApplicationQuit, prefs written, every object gone.</summary>
		public static void Quit()
		{
			Application.Quit();
			foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
				if (go && go.transform.parent == null) PlayerLoop.DestroyNow(go);
		}

		/// <summary>Quits and launches again on the same data folder.</summary>
		public static void Restart()
		{
			Quit();
			Boot();
		}

		public static void SendApplicationPause(bool paused)
		{
			foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) PlayerLoop.Send(c, "OnApplicationPause", paused);
		}

		public static GameObject[] AllObjects() { return PlayerLoop.sceneObjects.Where(g => g.activeInHierarchy).ToArray(); }

		internal static void RunPendingLoad()
		{
			Action<bool> load = PlayerLoop.pendingLoad;
			PlayerLoop.pendingLoad = null;
			if (load != null) load(true);
		}

		/// <summary>
		/// A new process starts with every static at its initial value: set them back and rerun the static constructors.
		/// Closed generic bases such as SingletonBehaviour&lt;T&gt; get their value fields and object references cleared.
		/// Readonly statics hold constants and are left.
		/// </summary>
		static unsafe void ResetStatics()
		{
			var types = new HashSet<Type>();
			foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				for (Type b = t; b != null && b.Assembly == t.Assembly; b = b.BaseType) if (!b.ContainsGenericParameters) types.Add(b);
			}
			types.Remove(typeof(Debug)); // where the log goes is the host's choice, kept across launches
			foreach (Type t in types)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition().Name.StartsWith("Singleton`")) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly && (!t.IsGenericType || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)))
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			// Only once all are set back, so a constructor reading another type (SystemUtils reads PlayerPrefs) sees this launch.
			foreach (Type t in types)
				if (t.TypeInitializer != null && !t.IsGenericType) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
			AudioSource.played.Clear();
		}
	}
}

/// <summary>Marks a static method that native code calls back (AOT builds); nothing to do here.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type) { }
}
