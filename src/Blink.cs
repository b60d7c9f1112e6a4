/*
 * Pulses the renderer material's _Alpha between 1 and minAlpha along a cosine wave for
 * totalPlayTime seconds, then disables itself. Begin sets the base and minimum periods and
 * restarts the countdown. Each Update writes alpha and advances the phase, and when
 * increaseFrequency is set it calls UpdateFrequency so the period shrinks as time runs out.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class Blink : MonoBehaviour {

	public float frequency = 1f;
	public float maxFrequency = 1f;
	public float totalPlayTime = 1f;
	public bool increaseFrequency = true;
	public float minAlpha;

	public bool playOneAwake = true;

	private Material m_material;

	private float m_time;
	private float m_angle;
	private float m_period = 1f;
	private float m_minPeriod = 1f;
	private float m_angleStep = 1f;

	private void Awake() {
		m_material = renderer.material;

		if (playOneAwake) {
			Begin();
		}
		else {
			enabled = false;
		}
	}

	public void Begin() {
		if (0f >= frequency) {
			// don't do anything
			return;
		}

		if (minAlpha > 1f || minAlpha < 0f) {
			Debug.LogWarning("minAlpha must have a value between [0..1].");
			minAlpha = 0f;
		}

		m_period = 1f / frequency;
		// A non-positive maxFrequency falls back to the base period, so the period can never drop
		// below the starting one.
		m_minPeriod = (0f < maxFrequency) ? (1f / maxFrequency) : m_period;
		m_time = totalPlayTime;
		m_angle = 0f;

		UpdateFrequency();
		enabled = true;
	}

	private void UpdateFrequency() {
		float period = 0f;
		if (m_time > 0f && m_time <= totalPlayTime) {
			// This equals m_time / totalPlayTime, and squaring it shrinks the period faster near
			// the end. Begin, at m_time = totalPlayTime, gets the base period; at or below 0 the
			// period is 0, so m_minPeriod is used.
			float inverseLerp = 1f - ((totalPlayTime - m_time) / totalPlayTime);
			inverseLerp *= inverseLerp;
			period = m_period * inverseLerp;
		}
		period = Mathf.Max(period, m_minPeriod);
		// Radians per second for one full cycle per period, e.g. a period of 0.5 gives about
		// 12.57.
		m_angleStep = (Mathf.PI * 2f) / period;
	}

	private void Update() {
		// cos - 1 spans -2..0, and scaling by (1 - minAlpha) / 2 then adding 1 maps it to
		// minAlpha..1. For example, minAlpha 0.2 at angle pi gives -2 * 0.4 + 1 = 0.2.
		float alpha = Mathf.Cos(m_angle) - 1f;
		alpha *= (1f - minAlpha) * 0.5f;
		alpha++;

		m_material.SetFloat("_Alpha", alpha);

		float dt = Time.deltaTime;
		m_time -= dt;
		m_angle += m_angleStep * dt;
		m_angle = Mathf.Repeat(m_angle, Mathf.PI * 2f);

		if (increaseFrequency) {
			UpdateFrequency();
		}

		// Alpha is not reset here, so the material keeps the value written on the final frame.
		if (m_time <= 0f) {
			enabled = false;
		}
	}
}
