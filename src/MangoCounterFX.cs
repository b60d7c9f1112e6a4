/*
 * Moves two particles around the edge of a container widget while enabled and fades a glow sprite
 * in. Particle 0 walks a rectangle from x 0 to the container width and from y minus half the
 * height to plus half the height, turning Up, Right, Down, Left in that cycle at each edge.
 * Particle 1 is spawned after a delay and does not move on its own: it copies a mirrored
 * coordinate from particle 0. Disabling stops spawning, fades the glow out and destroys the
 * spawned particles.
 */
using UnityEngine;
using System.Collections;

public class MangoCounterFX : MonoBehaviour 
{
	enum Dir {
		Up,
		Right,
		Down,
		Left,
		Max
	}
	struct ParticleMove {
		public GameObject go;
		public Dir dir;
		
		public void NextDir() {
			// Max only serves as the modulus, so Left (3) + 1 = 4, and 4 % 4 = 0 gives Up.
			dir = (Dir)(((int)dir + 1) % (int)Dir.Max);
		}
	}
	
	[SerializeField] private UIWidget m_container;
	[SerializeField] private GameObject m_particlePrefab;
	[SerializeField] private UISprite m_containerGlow;
	
	private ParticleMove[] m_particles = new ParticleMove[2];
	private float m_speed = 0.5f;
	private float m_delay = 1.0f;
	
	void OnEnable() 
	{
		if(null == m_container)
			return;
		
		UIRoot root = NGUITools.FindInParents<UIRoot>(transform);
		
		if(null == root)
			return;
		
		// The sum is half the perimeter, scaled by the root's z scale, and dividing by speed gives
		// the spawn gap; for example, (200 + 100) * 0.0025 = 0.75, and 0.75 / 0.5 = 1.5 s.
		float length = (m_container.width + m_container.height) * root.transform.localScale.z;
		m_delay = length / m_speed;
		StartCoroutine("StartParticles");
	}
	
	private IEnumerator StartParticles() 
	{
		if(null != m_containerGlow) {
			TweenAlpha.Begin(m_containerGlow.gameObject, 0.5f, 1.0f);
		}
		
		for(int i=0;i<m_particles.Length;++i) {
			if(null == m_container) yield break;
			
			m_particles[i].go = Instantiate(m_particlePrefab) as GameObject;
			m_particles[i].go.transform.parent = m_container.transform;
			// Spawned on the top edge at x 0 facing Up, so the first Update clamps it and turns it
			// Right.
			m_particles[i].go.transform.localPosition = new Vector3(0.0f, m_container.height * 0.5f, -0.5f);
			m_particles[i].dir = Dir.Up;
			yield return new WaitForSeconds(m_delay);
		}
	}
	
	private void OnDisable() 
	{
		StopCoroutine("StartParticles");
		
		if(null != m_containerGlow) {
			TweenAlpha.Begin(m_containerGlow.gameObject, 0.2f, 0.0f);
		}
		
		foreach(ParticleMove particle in m_particles) {
			// Entries stay null when the component is disabled before the delay spawns them.
			if(null == particle.go) continue;
			Destroy(particle.go.gameObject);
		}
	}
	
	void Update() 
	{
		if(null == m_container) {
			return;
		}
		
		for(int i=0;i<m_particles.Length;++i) {
			if(null == m_particles[i].go) continue;
			
			// Particle 1 takes x as width minus particle 0's x while particle 0 moves sideways,
			// and otherwise y as the negative of particle 0's y.
			if(i != 0) {
				Transform t0 = m_particles[0].go.transform;
				Transform tx = m_particles[i].go.transform;
				
				if(m_particles[0].dir == Dir.Left || m_particles[0].dir == Dir.Right) {
					tx.SetLocalX(m_container.width - t0.localPosition.x);
				} else {
					tx.SetLocalY(-t0.localPosition.y);
				}
				return;
			}
			
			Transform t = m_particles[i].go.transform;
			Dir dir = m_particles[i].dir;
			
			// Scaled by deltaTime, so the particles stop when timeScale is 0.
			float dist = Time.deltaTime * m_speed;
			
			switch(dir) {
			case Dir.Right: 
				t.Translate(dist, 0, 0); 
				
				if(t.localPosition.x >= m_container.width) {
					// Snapping to the edge before turning keeps any overshoot from building up
					// over later loops.
					t.SetLocalX(m_container.width);
					m_particles[i].NextDir();
				}
				break;
			case Dir.Down:
				t.Translate(0, -dist, 0);
				
				if(t.localPosition.y <= -m_container.height * 0.5f) {
					t.SetLocalY(-m_container.height * 0.5f);
					m_particles[i].NextDir();
				}
				break;
			case Dir.Left: 
				t.Translate(-dist, 0, 0); 
				
				if(t.localPosition.x <= 0) {
					t.SetLocalX(0);
					m_particles[i].NextDir();
					return;
				}
				break;
			case Dir.Up:
				t.Translate(0, dist, 0);
				
				if(t.localPosition.y >= m_container.height * 0.5f) {
					t.SetLocalY(m_container.height * 0.5f);
					m_particles[i].NextDir();
					return;
				}
				break;
			}
		}
	}
}
