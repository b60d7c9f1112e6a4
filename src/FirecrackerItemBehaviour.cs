/*
 * Speeds up play while enabled: it raises the shared speed index by m_speedUp and attaches a
 * particle effect to the player, then restores the saved index and detaches the effect on disable.
 * The effect is instantiated once in Awake and reused on each enable.
 */
using ZenvaVio;
using UnityEngine;

public class FirecrackerItemBehaviour : ItemBehaviour {
	[SerializeField]
	private int m_speedUp = 1;
	[SerializeField]
	private ParticleSystem m_fxPrefab;

	private int m_defaultSpeedIndex;
	private GamePlaySpeedUp m_gameSpeedUp;
	private ParticleSystem m_fx;

	private GamePlaySpeedUp gameSpeedUp {
		get {
			// Looked up lazily and cached, so a missing instance is retried on the next access.
			if(null == m_gameSpeedUp) {
				m_gameSpeedUp = GamePlaySpeedUp.instance;
			}
			
			return m_gameSpeedUp;
		}
	}

	protected override void Awake() {
		base.Awake();

		if(null != m_fxPrefab) {
			m_fx = Instantiate(m_fxPrefab) as ParticleSystem;
			m_fx.gameObject.SetActive(false);
		}
	}

	protected override void OnEnable() {
		base.OnEnable();

		if(null != gameSpeedUp) {
			// The previous index is saved for OnDisable; for example, index 2 with m_speedUp 1
			// becomes 3 and is set back to 2.
			m_defaultSpeedIndex = gameSpeedUp.speedIndex;
			gameSpeedUp.speedIndex = m_defaultSpeedIndex + m_speedUp;
		}

		if(null != m_fx && null != m_player) {
			m_fx.transform.AttachTo(m_player.cachedTransform, TransformAttachMode.PARENT_ORIGIN);
			m_fx.gameObject.SetActive(true);
		}
	}

	protected override void OnDisable() {
		base.OnDisable();

		if(null != gameSpeedUp) {
			gameSpeedUp.speedIndex = m_defaultSpeedIndex;
		}

		if(null != m_fx && null != m_player) {
			// The effect is unparented so it survives independently of the player while hidden.
			m_fx.transform.parent = null;
			m_fx.gameObject.SetActive(false);
		}
	}
}
