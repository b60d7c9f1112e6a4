// Stand-in for the Unity engine: Input fed by the host (the example or a test), and Screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_prevHeld = new HashSet<KeyCode>(), s_next = new HashSet<KeyCode>();
		static bool[] s_mouse = new bool[3], s_prevMouse = new bool[3], s_nextMouse = new bool[3];
		static Touch[] s_touches = new Touch[0], s_nextTouches = new Touch[0];
		public static Vector3 mousePosition { get; private set; }
		static Vector3 s_nextMousePosition;

		// The host's side: what is held during the next frame.
		public static void SetKey(KeyCode key, bool held) { if (held) s_next.Add(key); else s_next.Remove(key); }
		public static void SetMouseButton(int button, bool held) { s_nextMouse[button] = held; }
		public static void SetMousePosition(Vector3 position) { s_nextMousePosition = position; }
		public static void SetTouches(params Touch[] touches) { s_nextTouches = touches; }

		internal static void BeginFrame()
		{
			s_prevHeld = s_held;
			s_held = new HashSet<KeyCode>(s_next);
			s_prevMouse = s_mouse;
			s_mouse = (bool[])s_nextMouse.Clone();
			mousePosition = s_nextMousePosition;
			s_touches = s_nextTouches;
			s_nextTouches = s_touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key) && !s_prevHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_held.Contains(key) && s_prevHeld.Contains(key); }
		public static bool anyKeyDown
		{
			get { return s_held.Any(k => !s_prevHeld.Contains(k)) || Enumerable.Range(0, 3).Any(GetMouseButtonDown); }
		}
		public static bool GetMouseButton(int button) { return s_mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return s_mouse[button] && !s_prevMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_mouse[button] && s_prevMouse[button]; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 and writable in this stub, unlike Unity, where Screen.width and
		/// Screen.height are read-only and report the real display size.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}
}
