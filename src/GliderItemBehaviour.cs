/*
 * Glider item: while enabled, the player flies as a glider, invincible, at m_gliderSpeed. Each
 * frame, Update eases the camera's vertical follow speed and the ascending speed as the player
 * climbs. OnEnable saves the default ascending speed and camera y interpolation speed so that
 * OnDisable can restore them. On disable the player lands and the trail effect is destroyed. If
 * the game is still in PLAY, invincibility lasts m_landingInvincibleTime longer through a named
 * timer, optionally with a blinking shield lasting m_shieldTime.
 */
using ZenvaVio;
using UnityEngine;

public class GliderItemBehaviour : ItemBehaviour {
	[SerializeField]
	private ParticleSystem m_effectPrefab;
	[SerializeField]
	private ShieldEffect m_invincibleEffectPrefab;
	[SerializeField]
	private float m_gliderSpeed = 20.0f;
	[SerializeField]
	private float m_landingInvincibleTime = 3.0f;
	[SerializeField]
	private float m_shieldTime = 2.2f;
	[SerializeField]
	private float m_finalAscendSpeed = 4.0f;
	[SerializeField]
	private float m_cameraEaseOutTarget = 4.0f;
	[SerializeField]
	private float m_cameraEaseOutStart = 0.7f;
	
	private GamePlayAttribute m_gameData;
	private ParticleSystem m_effect;
	private ShieldEffect m_invincibleEffect;
	private float m_cameraEaseOutHeight;
	private float m_cameraEaseOutDist;
	private float m_ascendHeight;
	private float m_defaultAscendSpeed;
	private float m_defaultCameraTweenY;
	private CameraFollow m_gamePlayCamera;

	protected override void OnEnable() {
		if(null != m_player) {
			m_player.transportType = Player.TransportType.Glider;
			m_player.TakeOff();
			m_player.isInvincible = true;

			if(null != m_effectPrefab) {
				m_effect = Instantiate(m_effectPrefab) as ParticleSystem;
				m_effect.transform.AttachTo(m_player.cachedTransform, TransformAttachMode.RETAIN_GLOBAL_ROTATION);
			}

			m_gameData = GamePlayAttribute.instance;
			if (null != m_gameData) {
				// Game speed is overridden here, and OnDisable resets it to starterSpeed rather
				// than to a saved value.
				m_gameData.speed = m_gliderSpeed;
				m_defaultAscendSpeed = m_gameData.ascendingSpeed;
				m_ascendHeight = m_gameData.ascendHeight;
				// With ascendHeight 10 and m_cameraEaseOutStart 0.7, easing begins at height 7 and
				// spans the remaining distance of 3.
				m_cameraEaseOutHeight = m_cameraEaseOutStart * m_ascendHeight;
				m_cameraEaseOutDist = m_ascendHeight - m_cameraEaseOutHeight;
				m_gamePlayCamera = GamePlayCamera.instance.cameraFollow;
				if (null != m_gamePlayCamera) {
					m_defaultCameraTweenY = m_gamePlayCamera.translationInterpolationSpeed.y;
				}
			}
			if (null != SoundManager.instance) {
				SoundManager.instance.PlaySfx(SoundFx.GLIDE);
			}
		}
	}

	protected override void OnDisable() {
		base.OnDisable();

		if(null != m_player) {
			m_player.Landing();
		}

		if(null != m_effect) {
			Destroy(m_effect.gameObject);
		}

		// Restoring is skipped if the game attribute singleton no longer exists.
		if(null != m_gameData && null != GamePlayAttribute.instance) {
			// speed will be speeded up on gate flight mode
			// so restore the speed
			m_gameData.speed = m_gameData.starterSpeed;
			m_gameData.ascendingSpeed = m_defaultAscendSpeed;
			// Landing invincibility and the shield are granted only while play continues, not
			// after the game ends.
			if(GamePlayAttribute.GameState.PLAY == GamePlayAttribute.instance.gameState) {
				// OnInvincibleTimeEnd clears the player's invincibility when this countdown
				// finishes.
				Timer t = Timer.GetTimer("Invincible Timer");
				t.onFinishCallback += OnInvincibleTimeEnd;
				t.CountDown(m_landingInvincibleTime);
				if(null != m_invincibleEffectPrefab) {
					m_invincibleEffect = Instantiate(m_invincibleEffectPrefab) as ShieldEffect;
					m_invincibleEffect.transform.AttachTo(m_player.cachedTransform, TransformAttachMode.RETAIN_LOCAL_TRANSFORM);
					// The blink length is set to the shield time so the blinking lasts as long as
					// the shield timer.
					Blink blinker = m_invincibleEffect.gameObject.GetComponentInChildren<Blink>();
					if(null != blinker) {
						blinker.totalPlayTime = m_shieldTime;
					}
					t = Timer.GetTimer("Shield Timer");
					t.onFinishCallback += OnShieldTimeEnd;
					t.CountDown(m_shieldTime);
				}
			}
		}

		if(null != m_gamePlayCamera) {
			Vector3 v = m_gamePlayCamera.translationInterpolationSpeed;
			v.y = m_defaultCameraTweenY;
			m_gamePlayCamera.translationInterpolationSpeed = v;
		}

		if (null != SoundManager.instance) {
			SoundManager.instance.StopSfx(SoundFx.GLIDE);
		}
	}
	protected void OnShieldTimeEnd() {
		if(null != m_invincibleEffect) {
			m_invincibleEffect.Stop();
		}
	}
	protected void OnInvincibleTimeEnd() {
		m_player.isInvincible = false;
	}

	private void Update() {
		if(null == m_gamePlayCamera || null == m_player) {
			return;
		}
		// f is 0 below the ease-out height and grows linearly above it. With start 7 and distance
		// 3, a player at y 8.5 gives f 0.5, so the camera speed sits halfway between the default
		// and m_cameraEaseOutTarget. Mathf.Lerp clamps f above 1 to the targets.
		float f = Mathf.Max(0, (m_player.cachedTransform.position.y - m_cameraEaseOutHeight) / m_cameraEaseOutDist);
		float h = Mathf.Lerp(m_defaultCameraTweenY, m_cameraEaseOutTarget, f);
		Vector3 v = m_gamePlayCamera.translationInterpolationSpeed;
		v.y = h;
		m_gamePlayCamera.translationInterpolationSpeed = v;
		// Ascending speed follows the same factor, moving from the saved default toward
		// m_finalAscendSpeed as the player nears ascendHeight.
		float s = Mathf.Lerp(m_defaultAscendSpeed, m_finalAscendSpeed, f);
		m_gameData.ascendingSpeed = s;
	}
}
