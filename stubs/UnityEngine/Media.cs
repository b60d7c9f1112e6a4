// Stand-in for the Unity engine: Animation and AudioSource that advance with time, and rendering kept as plain data (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, Default = 0, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		[SerializeField] private float m_length;
		public float frameRate = 30f;
		public WrapMode wrapMode;
		public AnimationClip() { }
		/// <summary>A placeholder clip of the given length (the editor would take it from the imported curves).</summary>
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; m_length = length; this.wrapMode = wrapMode; }
		public float length { get { return m_length; } }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float time, speed = 1f, weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;
		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		private Dictionary<string, AnimationState> m_states;
		private List<AnimationState> m_queue = new List<AnimationState>();

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in m_Animations.Concat(new[] { clip })) if (c != null) AddClip(c, c.name);
				}
				return m_states;
			}
		}

		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		public int GetClipCount() { return States.Count; }
		public void AddClip(AnimationClip clip, string newName)
		{
			if (m_states == null) { var _ = States; }
			m_states[newName] = new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode };
		}

		void Start() { if (playAutomatically && clip != null) Play(clip.name); }

		public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// Stops every other state whatever its layer, unlike Unity's default StopSameLayer, which
		/// leaves states on other layers playing.
		/// </summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState other in States.Values) other.enabled = false;
			m_queue.Clear();
			s.enabled = true;
			s.time = 0f;
			return true;
		}
		public bool Play(PlayMode mode) { return Play(); }
		/// <summary>
		/// No blend happens here: the clip starts at once at full weight, and fadeLength and mode
		/// are ignored, whereas Unity fades weights over fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[name];
			if (s == null || s.enabled) return;
			Play(name);
		}
		public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[name];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(name);
			else m_queue.Add(s);
			return s;
		}
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0f; } m_queue.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		/// <summary>
		/// Empty in this stub; Unity applies each animation's current state to the animated
		/// objects.
		/// </summary>
		public void Sample() { }

		void Tick(float dt)
		{
			foreach (AnimationState s in States.Values.Where(x => x.enabled).ToArray())
			{
				s.time += dt * s.speed;
				if (s.time < s.length || s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever) continue;
				s.enabled = false;
				s.time = 0f;
				if (m_queue.Count > 0) { AnimationState next = m_queue[0]; m_queue.RemoveAt(0); next.enabled = true; next.time = 0f; }
			}
		}

		internal static void Advance()
		{
			foreach (Animation a in Object.FindObjectsOfType<Animation>()) if (a.enabled) a.Tick(Time.deltaTime);
		}
	}

	public class AudioClip : Object
	{
		[SerializeField] private float m_length = 1f;
		public float length { get { return m_length; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, m_length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1f, pitch = 1f, time;
		public bool isPlaying { get; private set; }
		/// <summary>What was played, newest last: the sound a listener would have heard.</summary>
		public static readonly List<string> played = new List<string>();
		/// <summary>The sounds started in this frame, with the source that plays each.</summary>
		static readonly List<KeyValuePair<AudioSource, string>> s_started = new List<KeyValuePair<AudioSource, string>>();

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play()
		{
			if (clip == null) return;
			isPlaying = true;
			time = 0f;
			s_started.Add(new KeyValuePair<AudioSource, string>(this, clip.name));
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) s_started.Add(new KeyValuePair<AudioSource, string>(this, clip.name)); }

		/// <summary>The frame's sound is mixed at its end: a sound started in it is heard unless its source is muted or gone by then.</summary>
		internal static void Mix()
		{
			foreach (KeyValuePair<AudioSource, string> started in s_started)
				if (started.Key && !started.Key.mute) played.Add(started.Value);
			s_started.Clear();
		}
		public void Stop() { isPlaying = false; time = 0f; }
		public void Pause() { isPlaying = false; }

		internal static void Advance()
		{
			foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>())
			{
				if (!a.isPlaying || !a.enabled) continue;
				a.time += Time.FRAME * a.pitch;
				if (a.time >= a.clip.length) { if (a.loop) a.time -= a.clip.length; else a.Stop(); }
			}
		}
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public bool orthographic;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f, fieldOfView = 60f, orthographicSize = 5f, depth;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Color backgroundColor;
		/// <summary>
		/// Stays the identity here unless set; Unity computes it from field of view, aspect and
		/// clip planes.
		/// </summary>
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		private Dictionary<string, object> m_properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Copies only shader, texture and color, not values set by SetColor or SetFloat, unlike
		/// Unity, which copies all of the source's properties.
		/// </summary>
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
		public void SetColor(string name, Color value) { m_properties[name] = value; }
		public void SetFloat(string name, float value) { m_properties[name] = value; }
		public float GetFloat(string name) { object v; return m_properties.TryGetValue(name, out v) ? (float)v : 0f; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null when no shader has
		/// that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
	}

	public class Texture : Object
	{
		public int width, height;
		public int GetNativeTextureID() { return GetInstanceID(); }
	}
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
	public class Font : Object { }

	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public Material sharedMaterial;
		/// <summary>
		/// Reading gives the shared material itself, unlike Unity, which makes a copy for this
		/// renderer on first read.
		/// </summary>
		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		/// <summary>
		/// A box at the position sized by the world scale, unlike Unity, which encloses the
		/// rendered mesh in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Bounds bounds;
		public void RecalculateBounds()
		{
			if (vertices == null || vertices.Length == 0) return;
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) for (int i = 0; i < 3; i++) { min[i] = Mathf.Min(min[i], v[i]); max[i] = Mathf.Max(max[i], v[i]); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

	public class TextMesh : Component { public string text; public Color color = Color.white; }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop = true, playOnAwake = true;
		public float duration = 1f;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
	}

	public class Projector : Behaviour
	{
		public Material material;
		public float nearClipPlane = 0.1f, farClipPlane = 100f, orthographicSize = 10f;
		public bool orthographic;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.Linear;
		public static Color fogColor;
		public static float fogStartDistance, fogEndDistance = 300f;
		public static float fogDensity = 0.01f;
		public static Material skybox;
	}
}
