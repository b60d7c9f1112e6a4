/*
 * Counts the shown score up from zero to the player's current score, then switches to a result
 * phase with a character cheer, a shining panel and a sound. Setting the phase property stops the
 * old phase's sound, runs the new phase's setup and picks that phase's per-frame action from
 * m_phaseUpdates, which Update calls. Only UPDATE_SCORE has an action. Closing destroys the
 * character, stops both sounds and destroys the popup.
 */
using System;
using ZenvaVio;
using Parse;

using UnityEngine;

public class ResultPopup : GamePlayPopup
{
	[SerializeField] private Localization m_localizationPrefab;
	[SerializeField] private UILabel m_scoreLabel;
	[SerializeField] private GameObject m_shiningPanel;
	[SerializeField] private PopupCharacter m_characterPrefab;
	
	[SerializeField] private int m_scoreUpdateTime = 3;
	[SerializeField] private int m_minUpdateStep = 30;
	
	[SerializeField] private string m_scoreRunningSound = string.Empty;
	[SerializeField] private string m_topScoreSound = string.Empty;
	
	private PlayerPersistantData m_playerInfo;
	private PopupCharacter m_character;
	
	private float m_score;
	private float m_step;
	private float m_finalScore;
	
	private enum Phase {
		NONE = -1,
		UPDATE_SCORE = 0,
		SHOW_RESULT,
		MAX
	}
	
	private Phase phase {
		get { return m_phase; }
		set {
			switch(m_phase) {
			case Phase.UPDATE_SCORE:
				SoundPlayer.StopSfx(m_scoreRunningSound);
				break;
			}
			
			switch(value) {
			case Phase.UPDATE_SCORE:
				if(null != m_shiningPanel) {
					m_shiningPanel.SetActive(false);
				}
				if(null != playerScore) {
					m_score = 0.0f;
					m_finalScore = playerScore.currentScore;
					// Points per second: the final score over the update time, but at least the
					// minimum step. A score of 900 over 3 gives 300 per second (3 s), while 60
					// gives 20, raised to 30 (2 s).
					m_step = Mathf.Max(m_finalScore / m_scoreUpdateTime, m_minUpdateStep);
					
					SoundPlayer.PlaySfx(m_scoreRunningSound);
				} else {
					// With no score source, the popup goes straight to the result. The return
					// stops this outer assignment from overwriting the phase the nested one
					// already set.
					phase = Phase.SHOW_RESULT;
					return;
				}
				break;
			case Phase.SHOW_RESULT:
				// The cheer, the panel and the top-score sound play only when player info exists.
				if(null != m_playerInfo) {
					if(null != m_character) {
						m_character.Yeah();
					}
					if(null != m_shiningPanel) {
						m_shiningPanel.SetActive(true);
					}
					
					SoundPlayer.PlaySfx(m_topScoreSound);
				}
				break;
			}
			
			m_phase = value;
			if(null != m_phaseUpdates) {
				// The phase value is used as an array index, so NONE (-1) must never be assigned
				// here.
				m_currentPhaseUpdate = m_phaseUpdates[(int)value];
			}
		}
	}
	
	private Phase m_phase = Phase.NONE;
	
	private System.Action[] m_phaseUpdates = new System.Action[(int)Phase.MAX];
	private System.Action m_currentPhaseUpdate;
	private System.Globalization.NumberFormatInfo m_numberFormat;

	protected override void Awake () 
	{
		base.Awake ();
		m_playerInfo = PlayerPersistantData.GetInstanceOrCreate();
		
		if(null != m_characterPrefab) {
			m_character = Instantiate(m_characterPrefab) as PopupCharacter;
		}
		
		if(null == Localization.instance) {
			Instantiate(m_localizationPrefab);
		}
		
		// Cloned so the format can be changed without touching the current culture's object; with
		// 0 decimals, "N" prints 1234.6 as 1,235 under en-US grouping.
		m_numberFormat = (System.Globalization.CultureInfo.CurrentCulture.Clone() as System.Globalization.CultureInfo).NumberFormat;
		m_numberFormat.NumberDecimalDigits = 0;
		
		m_phaseUpdates[(int)Phase.UPDATE_SCORE] = UpdateScores;
	}
	
	private void Start() {
		phase = Phase.UPDATE_SCORE;
 	}
	
	protected override void OnClose (Popup.Result _result){
		base.OnClose (_result);
		
		if(null != m_character) {
			Destroy(m_character.gameObject);
		}
		
		SoundPlayer.StopSfx(m_scoreRunningSound);
		SoundPlayer.StopSfx(m_topScoreSound);
		GameObject.Destroy (this.gameObject);
	}
	
	void UpdateScores() {
		float dist = m_step * Time.deltaTime;
		
		m_score = Mathf.Clamp(m_score + dist, 0, m_finalScore);
		
		// Any key, any touch, or reaching the target jumps to the final score.
		if(Input.anyKeyDown || Input.touchCount > 0 || Mathf.Approximately(m_score, m_finalScore)) {
			m_score = m_finalScore;
			
			phase = Phase.SHOW_RESULT;
		}
		
		if(null != m_scoreLabel) {
			// Runs after the phase switch as well, so the last frame shows the exact final score.
			m_scoreLabel.text = m_score.ToString("N", m_numberFormat);
		}
	}
	
	void Update() {
		if(null != m_currentPhaseUpdate) {
			m_currentPhaseUpdate();
		}
	}
}
