using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PersistentParticle : MonoBehaviour {

	private double m_lastTime;
	private ParticleSystem m_particle;

	private void Awake() {
		m_particle = GetComponent<ParticleSystem>();
	}

	private void Start() {
		m_lastTime = Time.realtimeSinceStartup;
	}

	private void Update() {
		// With deltaTime 0, the scene is paused. The particle is advanced by real time so it keeps
		// moving.
		if (Time.deltaTime == 0f) {
			float timeInterval = Time.realtimeSinceStartup - (float)m_lastTime;
			m_particle.Simulate(timeInterval, true, false);
		}
		// Taken every frame, so the first paused frame advances only by the time since the last one.
		m_lastTime = Time.realtimeSinceStartup;
	}
}
