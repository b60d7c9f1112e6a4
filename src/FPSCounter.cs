/*
 * Counts frames and adds up frame time, and once a second or more has built up, it shows the count
 * on the UILabel and resets both totals.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FPSCounter : MonoBehaviour {

	private int m_frameCount;
	private float m_deltaTime;
	private UILabel m_label;

	private void Awake() {
		m_label = gameObject.GetComponent<UILabel>();

		m_frameCount = 0;
		m_deltaTime = 0.0f;
	}

	private void PrintFPS(int _fps) {
		m_label.text = "FPS: " + _fps;
	}

	private void Update() {
		m_frameCount++;
		m_deltaTime += Time.deltaTime;

		if (m_deltaTime >= 1.0f) {
			PrintFPS(m_frameCount);
			m_frameCount = 0;
			m_deltaTime = 0.0f;
		}
	}
}
