/*
 * Fills the shop's character panel from PlayerScore and the saved player data, and animates the XP
 * bar one level at a time. Start fills the labels with the bar disabled, waits half a second, then
 * enables it and refreshes again, which starts the first XP tween. Each finished tween reaches
 * OnTweenProgressDone, which on a full bar advances the saved prevLevel and refreshes, starting
 * the next tween. Refreshes also queue the level bonus animation, whose end callback counts the
 * bonus into the score label.
 */
using UnityEngine;
using System.Collections;

public class ShopCharacterInfo : ZenvaVio.CustomBehaviour
{
	[SerializeField]
	private UILabel m_currentScore;
	[SerializeField]
	private UILabel m_highScore;
	[SerializeField]
	private UILabel m_distance;
	[SerializeField]
	private UILabel m_levelBonus;
	[SerializeField]
	private UILabel m_kickOffBonus;
	[SerializeField]
	private UILabel m_dribbleBonus;
	[SerializeField]
	private UILabel m_mango;
	[SerializeField]
	private TweenNumber m_mangoTweener;
	[SerializeField]
	private UILabel m_playerLevel;
	[SerializeField]
	private UIProgressBar m_xpBar;
	[SerializeField]
	private UILabel m_xpPercent;
	[SerializeField]
	private LevelBonusAnimation m_bonusAnim;
	[SerializeField]
	private GameObject m_particlePrefab;
	[SerializeField]
	private UISprite m_alertIcon;

	private TweenProgressBar m_tweenProgress;
	/// <summary>
	/// Created once in Awake so the Remove after a tween detaches the same instance that was added.
	/// </summary>
	private EventDelegate m_tweenFinishedEvent;
	/// <summary>
	/// Currency shown in the mango label; the counter tween starts from it after a full XP bar.
	/// </summary>
	private int m_mangoCount;
	
	private void OnEnable()
	{
		ZenvaVio.Messenger.Register("highscore_updated", OnHighscoreUpdated);
	}
	
	private void OnDisable()
	{
		ZenvaVio.Messenger.Unregister("highscore_updated", OnHighscoreUpdated);
	}
	
	private void OnHighscoreUpdated() {
		var playerInfo = PlayerPersistantData.instance;

		if (null != playerInfo && null != m_highScore) {
			m_highScore.text = playerInfo.data.highScore.ToString();
		}
	}
	
	private void LevelUpCharacter() {
		var levelingSystem = LevellingSystem.instance;
		
		if (null != levelingSystem && levelingSystem.canLevelUp) {
			levelingSystem.LevelUp();
		}
	}

	/// <summary>
	/// prevLevel is the level the XP bar is showing; it trails playerInfo.level while level-ups are
	/// still being animated.
	/// </summary>
	public void UpdatePlayerInfo(PlayerData playerInfo, int prevLevel)	{
		var playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");

		if (null == playerInfo || null == playerScore) {
			return;
		}

		if (null != m_currentScore) {
			var displayScore = playerScore.currentScoreCopy;
			if (displayScore == 0 || !playerScore.shouldPlayLevelBonusAnimation) {
				m_currentScore.transform.localPosition = Vector3.zero;
			}
			
			// A zero score falls back to the saved last score; otherwise a pending level bonus is
			// held back for the bonus animation, e.g. 1250 with a 250 bonus shows 1000.
			if (displayScore == 0) {
				displayScore = playerInfo.lastScore;
			} else if (playerScore.levelBonusScoreCopy > 0) {
				displayScore -= playerScore.levelBonusScoreCopy;
			}
			
			m_currentScore.text = displayScore.ToString();
		}
		
		if (null != m_highScore) {
			m_highScore.text = playerInfo.highScore.ToString();
		}
		
		if (null != m_distance) {
			m_distance.text = ((int) playerScore.distance).ToString();
		}
		
		if (null != m_levelBonus) {
			m_levelBonus.text = playerScore.levelBonus.ToString();
		}
		
		if (null != m_kickOffBonus) {
			m_kickOffBonus.text = playerScore.kickOffBonus.ToString();
		}
		
		if (null != m_dribbleBonus) {
			m_dribbleBonus.text = playerScore.dribbleBonus.ToString();
		}
		
		if (null != m_mango) {
			m_mango.text = m_mangoCount.ToString();
		}
		
		if (null != m_playerLevel) {
			m_playerLevel.text = (prevLevel + 1).ToString();
		}
		
		// Skipped while Start keeps the bar disabled, so the first refresh neither tweens XP nor
		// queues the bonus.
		if (null != m_xpBar && m_xpBar.enabled) {
			var levelDb = CharacterLevelDb.instance;
			if (null != levelDb) {
				int currentLevel = playerInfo.level;

				float currentProgress = 0f;
				// Target: a full bar while the shown level trails the saved one, the real progress
				// once they match, otherwise 0.
				if (currentLevel - prevLevel > 0) {
					currentProgress = 1f;
				} else if (currentLevel == prevLevel) {
					currentProgress = levelDb.GetProgress(playerInfo.level, playerInfo.xp);
				}
				
				// Only forward motion is animated, and only with no tween running; 1.5 s per full
				// bar, e.g. 0.2 to 1 takes 1.2 s.
				float deltaProgress = currentProgress - m_xpBar.value;
				if (deltaProgress > 0f) {
					if (null == m_tweenProgress || m_tweenProgress.isFinished) {						
						Debug.Log("interpolate value = " + m_xpBar.value + " to " + currentProgress);
						float duration = Mathf.Abs(deltaProgress * 1.5f);
						m_tweenProgress = TweenProgressBar.Begin(m_xpBar.gameObject, duration, m_xpBar.value, currentProgress);
						m_tweenProgress.onFinished.Add(m_tweenFinishedEvent);
					}
				}
				
				CheckBonusAnimation();
			}
		}
	}
	
	private void SetProgressBarValue(float value) {
		if (null != m_xpBar) {
			m_xpBar.value = value;
	
			if (null != m_xpPercent) {
				m_xpPercent.text = ((int) (m_xpBar.value * 100f)).ToString() + "%";
			}
		}
	}

	/// <summary>
	/// On a full bar it resets to 0, advances prevLevel by one while it trails data.level, and
	/// refreshes, which starts the next tween; e.g. prevLevel 2 and level 4 fill the bar twice,
	/// then tween to the real progress, and the chain ends once a tween finishes below a full bar.
	/// </summary>
	private void OnTweenProgressDone() {
		if (null == m_tweenProgress) {
			return;
		}
		
		// UpdatePlayerInfo adds the shared delegate again to whichever tween it starts next.
		m_tweenProgress.onFinished.Remove(m_tweenFinishedEvent);
		
		if (null == m_xpBar) {
			return;
		}
		
		var playerInfo = PlayerPersistantData.instance;
		if (null == playerInfo) {
			Debug.LogError("PlayerPersistantData is missing.");
			return;
		}
		
		var data = playerInfo.data;
		
		if (MathUtils.GreaterOrEqual(m_xpBar.value, 1f)) {
			SetProgressBarValue(0f);
			
			if (playerInfo.prevLevel < data.level) {
				// level up
				playerInfo.prevLevel++;
				
				if (null != m_mangoTweener && m_mangoCount != data.currency) {
					m_mangoTweener.from = m_mangoCount;
					m_mangoTweener.to = data.currency;
					
					m_mangoTweener.ResetToBeginning();			
					m_mangoTweener.PlayForward();
				}
			}
			
			m_mangoCount = data.currency;
			LevelUpCharacter();
			UpdatePlayerInfo(data, playerInfo.prevLevel);
		}
	}
	
	/// <summary>
	/// True only when it starts the delayed animation, which needs an inactive animation object, a
	/// non-zero score and the pending-bonus flag.
	/// </summary>
	private bool CheckBonusAnimation() {
		if (null == m_bonusAnim || m_bonusAnim.gameObject.activeInHierarchy) {
			return false;
		}
		
		var playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");
		if (null == playerScore) {
			return false;
		}
		
		if (playerScore.currentScoreCopy == 0 || !playerScore.shouldPlayLevelBonusAnimation) {
			return false;
		}
		
		StartCoroutine(PlayBonusAnimation());
		return true;
	}
	
	private IEnumerator PlayBonusAnimation() {
		yield return new WaitForSeconds(0.2f);
		
		// Unity reports a destroyed component as null, so a panel destroyed during the wait stops
		// here.
		if (null == this) {
			yield break;
		}
		
		// Rechecked after the delay because several refreshes can queue this coroutine; only the
		// first one subscribes and activates.
		if (null != m_bonusAnim && !m_bonusAnim.gameObject.activeInHierarchy) {
			m_bonusAnim.OnAnimationEndCallback += OnAddLevelBonusToCurrentScore;
			m_bonusAnim.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Clearing the flag and the bonus copy first keeps later refreshes from subtracting the bonus
	/// again or replaying the animation.
	/// </summary>
	private void OnAddLevelBonusToCurrentScore() {
		if (null == m_currentScore) {
			return;
		}
		
		var playerInfo = PlayerPersistantData.instance;
		var playerScore = PlayerScore.GetInstanceOrCreate("PlayerScore");
		
		if (null == playerInfo || null == playerScore) {
			return;
		}
		
		var levelBonusScore = playerScore.levelBonusScoreCopy;
		var currentScore = playerScore.currentScoreCopy - levelBonusScore;
		
		playerScore.shouldPlayLevelBonusAnimation = false;
		playerScore.levelBonusScoreCopy = 0;
		
		if (levelBonusScore == 0) {
			OnAddLevelBonusDone();
			return;
		}
		
		// Counts from the score without bonus to the full score over bonus/100 seconds, e.g. 1000
		// to 1250 over 2.5 s.
		var tweenNumber = TweenNumber.Begin(m_currentScore.gameObject, levelBonusScore / 100f,
			currentScore, playerScore.currentScoreCopy);
		
		var finishedEvent = new EventDelegate(OnAddLevelBonusDone);
		finishedEvent.oneShot = true;
		tweenNumber.onFinished.Add(finishedEvent);
	}
	
	private void OnAddLevelBonusDone() {
		if (null == m_particlePrefab || null == m_currentScore) {
			return;
		}
		
		var guiParticle = Instantiate(m_particlePrefab) as GameObject;
		guiParticle.transform.parent = m_currentScore.transform;
		guiParticle.transform.SetLocalX(0);
		guiParticle.transform.SetLocalY(0);
		
		if (null != m_currentScore) {
			if (null != PlayerScore.instance) {
				m_currentScore.text = PlayerScore.instance.currentScoreCopy.ToString();
			}
			if (null != m_currentScore.animation) {
				m_currentScore.animation.Play();
			}
		}
	}

	private IEnumerator Start() {
		var playerSavedData = PlayerPersistantData.instance;
		
		if (null == playerSavedData) {
			yield break;
		}

		var playerInfo = playerSavedData.data;

		var levelDb = CharacterLevelDb.instance;
		var prevXp = levelDb.GetProgress(playerInfo.level, playerInfo.xp);
		
		Debug.Log("prev xp = " + prevXp);
		// Progress at or above 1 is shown as an empty bar.
		if (MathUtils.GreaterOrEqual(prevXp, 1f)) {
			prevXp = 0f;
		}
		
		SetProgressBarValue(prevXp);
		
		// Re-enabled after 0.5 s, when the second UpdatePlayerInfo call starts the XP tween.
		if (null != m_xpBar) {
			m_xpBar.enabled = false;
		}
		
		m_mangoCount = playerInfo.currency;
		UpdatePlayerInfo(playerInfo, playerSavedData.prevLevel);

		yield return new WaitForSeconds(0.5f);

		if (null != m_xpBar) {
			m_xpBar.enabled = true;
		}
		
		LevelUpCharacter();
		UpdatePlayerInfo(playerInfo, playerSavedData.prevLevel);

		var upgradeDb = UpgradeDb.instance;
		if (null != upgradeDb) {
			bool haveEnoughMango = false;
			
			// UpgradableTypes and itemUpgrades share the index; items at level 0 or below are
			// skipped, and level n is priced by costs[n - 1], so level 1 uses costs[0].
			for (int i = 0; i < ItemData.UpgradableTypes.Length; i++) {
				var info = upgradeDb.GetUpgradeInfo(ItemData.UpgradableTypes[i]);
				int upgradedLevel = playerInfo.itemUpgrades[i];
				
				if (upgradedLevel <= 0) {
					continue;
				}
				
				if (info.costs[upgradedLevel - 1] <= playerInfo.currency) {
					haveEnoughMango = true;
					break;
				}
			}
			
			if (haveEnoughMango && null != m_alertIcon) {
				m_alertIcon.gameObject.SetActive(true);
			}
		}
	}

	private void Awake() {
		m_tweenFinishedEvent = new EventDelegate(OnTweenProgressDone);
	}
}
