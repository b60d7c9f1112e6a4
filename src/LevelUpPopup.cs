/*
 * Plays a level-up sound on Awake and waits for the bonus label to finish localizing, then fills
 * the level, reward and bonus labels from the persisted player data and the level table. Closing
 * the popup destroys its GameObject.
 */
using UnityEngine;
using ZenvaVio;

public class LevelUpPopup : Popup
{
	[SerializeField]
	private UILabel m_playerLevel;
	[SerializeField]
	private UILabel m_rewardLabel;
	[SerializeField]
	private UILocalize m_bonusLabel;
	[SerializeField]
	private string m_levelUpSoundFx = string.Empty;
	

	protected override void Awake ()
	{
		base.Awake ();
		if (null != m_bonusLabel) {
			m_bonusLabel.onFinishLocalize += OnFinishLocalizeBonus;
		}
		
		SoundPlayer.PlaySfx (m_levelUpSoundFx);
	}
	
	private void OnFinishLocalizeBonus (UILocalize _uiLocalize)
	{
		
		PlayerPersistantData playerData = PlayerPersistantData.GetInstanceOrCreate ();
		CharacterLevelDb db = Singleton<CharacterLevelDb>.instance;
		if (null != playerData && db != null) {
			if (null != m_playerLevel) {
				// Displays the stored level plus one, so a stored level of 4 shows as 5.
				m_playerLevel.text = (playerData.data.level + 1).ToString ();
			}
			
			if (null != m_rewardLabel) {
				m_rewardLabel.text = db.GetReward (playerData.data.level).ToString ();
			}
			
			if (null != m_bonusLabel) {
				// Detached before Localize() runs again, so a finish event from that call does not
				// re-enter this handler.
				m_bonusLabel.onFinishLocalize -= OnFinishLocalizeBonus;
				m_bonusLabel.Localize ();
				
				UILabel label = m_bonusLabel.gameObject.GetComponent<UILabel>();
				// Appends the bonus for the stored level, so a bonus of 10 turns "Bonus" into
				// "Bonus + 10%".
				label.text += " + " + db.GetLevelBonus (playerData.data.level) + "%";
			}
		}
	}

	protected override void OnClose (Popup.Result _result){
		base.OnClose (_result);
		
		GameObject.Destroy (this.gameObject);
	}
}
