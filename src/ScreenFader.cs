/*
 * Draws a quad through this object's own orthographic camera, which renders only the Fader layer,
 * and blends the quad's color between two values. Awake builds the camera settings, mesh, renderer
 * and material. Fade starts a Timer countdown and enables updates, and Update advances the blend
 * by the timer's delta and raises onFinishFading once it reaches 1. Enabling the component turns
 * the camera on, and disabling it turns the camera off.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Camera))]
public class ScreenFader : ZenvaVio.SingletonBehaviour<ScreenFader> {
	
	[SerializeField]
	private Shader m_shader;
	[SerializeField]
	private bool m_ignoreTimeScale;

	public bool ignoreTimeScale {
		get { return m_ignoreTimeScale; }
		set { m_ignoreTimeScale = value; }
	}

	private Mesh m_overlayMesh;
	private Material m_material;
	
	private Color m_from = Color.white;
	private Color m_to = Color.white;
	private float m_lerp;
	private float m_lerpStep;
	private ZenvaVio.Timer m_timer;
	private ZenvaVio.Timer timer {
		get { 
			if (null == m_timer) {
				m_timer = gameObject.AddComponent<ZenvaVio.Timer>();
			}
			return m_timer; 
		}
	}

	public Action onFinishFading;

	private void Awake()
	{
		enabled = false;

		var faderLayer = LayerMask.NameToLayer("Fader");

		camera.orthographic = true;
		camera.nearClipPlane = -1f;
		camera.farClipPlane = 1f;
		// Clearing nothing draws the quad over whatever other cameras have already rendered.
		camera.clearFlags = CameraClearFlags.Nothing;
		camera.cullingMask = 1 << faderLayer;
		
		// Corners at ±1, split into two triangles that share the 0–2 diagonal.
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(-1f, 1f, 0),
			new Vector3(-1f, -1f, 0),
			new Vector3(1f, -1f, 0),
			new Vector3(1f, 1f, 0),
		};
		
		int[] triangles = new int[] 
		{
			0, 1, 2,
			2, 3, 0,
		};
		
		m_overlayMesh = new Mesh();
		m_overlayMesh.vertices = vertices;
		m_overlayMesh.triangles = triangles;
		m_overlayMesh.RecalculateBounds();
		
		var meshF = gameObject.AddComponent<MeshFilter>();
		meshF.mesh = m_overlayMesh;
		
		var meshR = gameObject.AddComponent<MeshRenderer>();
		
		var shader = null == m_shader ? Shader.Find("Custom/Screen Fader") : m_shader;
		if (null == shader) {
			Debug.LogError("Shader is null.");
			// With no shader the material stays null, and OnEnable then keeps the component
			// disabled.
			return;
		}

		m_material = new Material(shader);
		meshR.material = m_material;
		meshR.castShadows = false;
		meshR.receiveShadows = false;
		
		m_timer = gameObject.AddComponent<ZenvaVio.Timer>();
		
		// NEVER FORGET TO CHANGE LAYER!!!
		gameObject.layer = faderLayer;
	}
	
	private void OnEnable() {
		if (null == m_material) {
			enabled = false;
		}
		else {
			camera.enabled = true;
		}
	}
	
	private void OnDisable() {
		camera.enabled = false;
	}

	public void Fade(Color _from, Color _to, float _time) {
		m_from = _from;
		m_to = _to;
		// For example, a _time of 2 gives a step of 0.5 per second of timer time.
		m_lerpStep = 1f / _time;
		m_lerp = 0f;

		// The timer property creates a Timer component if none exists.
		if (null != timer) {
			timer.CountDown(_time, ignoreTimeScale);
			enabled = true;
		}
		else {
			Debug.LogError("[ScreenFader] m_timer is null!");
		}
	}

	private void Update() {
		// Color.Lerp clamps at 1, so after the end the quad stays at m_to.
		Color color = Color.Lerp(m_from, m_to, m_lerp);
		m_material.SetColor("_Color", color);

		m_lerp += m_lerpStep * m_timer.deltaTime;
		// The component stays enabled here, so onFinishFading is raised every frame after the end
		// until something disables the component.
		if (m_lerp >= 1f) {
			if (null != onFinishFading) {
				onFinishFading();
			}
		}
	}
}
