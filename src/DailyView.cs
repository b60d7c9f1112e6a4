/*
 * Displays the active daily challenge: its description in the current language font, a progress
 * bar with a current/target label, the reward, the claim button state and a completion label.
 * Claiming credits the reward to saved currency and marks the challenge claimed. It then refreshes
 * the button from the challenge's own state and can show the new currency total in an info popup.
 * Every setter skips its widget when that widget is unassigned.
 */
using UnityEngine;

public class DailyView : MonoBehaviour
{
	[SerializeField] UILabel m_description;
	[SerializeField] UILabel m_progressLabel;
	[SerializeField] UIProgressBar m_progress;
	[SerializeField] UIButton m_claimButton;
	[SerializeField] UILabel m_rewardLabel;
	[SerializeField] UILabel m_completedLabel;

	[SerializeField] InfoView m_infoPopupPrefab = null;

	void Awake()
	{
	}

	void Start()
	{
		if (null == ChallengeManager.instance)
		{
			Debug.LogError("ChallengeManager is missing.");
			enabled = false;
			return;
		}

		var challenge = ChallengeManager.instance.ActiveItem;
		if (null == challenge)
		{
			Debug.LogError("No active challenge.");
			enabled = false;
			return;
		}
		
		SetContent(challenge.data);
	}

	public void OnClaimButtonPressed()
	{
		if (null == PlayerPersistantData.instance)
		{
			Debug.LogError("PlayerPersistantData is missing.");
			return;
		}

		var challenge = ChallengeManager.instance.ActiveItem;
		if (null == challenge || null == challenge.data)
		{
			Debug.LogError("No active challenge.");
			return;
		}

		// The reward is added and saved before the challenge is marked claimed. The button state
		// is then read back from the challenge rather than forced off.
		PlayerPersistantData.instance.data.currency += challenge.data.reward;
		PlayerPersistantData.instance.Save();

		challenge.Claim();

		// Disable claim button because challenge is claimed.
		SetButtonEnabled(challenge.data.CanClaim());

		// Show reward.
		if (null != m_infoPopupPrefab)
		{
			InfoView popup = Instantiate(m_infoPopupPrefab) as InfoView;
			popup.showOverlay = false;

			// The popup shows the total currency after the reward, not the reward itself, passed
			// as the single argument to the localized format string.
			int mangoCount = PlayerPersistantData.instance.data.currency;			
			string fmt = Localization.TryGet("MSG_MANGO_COUNT");
			string content = string.Format(fmt, mangoCount);
			popup.text = content;

			popup.cachedPopup.Show();
		}
	}

	void SetContent(Challenge data)
	{
		if (null == data)
		{
			return;
		}

		SetDescription(data.GetLocalizedDescription(), ZenvaVio.SingletonBehaviour<Localization>.instance.currentLanguageFont);
		SetProgressPercent(data.progressPercent);
		SetProgressLabel(data.current, data.target);
		SetReward(data.reward);
		SetButtonEnabled(data.CanClaim());
		SetCompletedLabel(data.HasCompleted());

		// The cheer sound plays whenever the view opens on a claimable challenge.
		if (data.CanClaim())
		{
			SoundPlayer.PlaySfx(SoundFx.CHEER_CROWD);
		}
	}

	void SetDescription(string text, Font font)
	{
		if (null == m_description)
		{
			return;
		}

		m_description.text = text;
		m_description.trueTypeFont = font;
	}

	void SetProgressPercent(float value)
	{
		if (null == m_progress)
		{
			return;
		}

		m_progress.value = value;
	}

	void SetProgressLabel(int current, int target)
	{
		if (null == m_progressLabel)
		{
			return;
		}

		// For example, current 3 and target 10 give "3/10".
		m_progressLabel.text = current + "/" + target;
	}

	void SetReward(int reward)
	{
		if (null == m_rewardLabel)
		{
			return;
		}

		m_rewardLabel.text = reward.ToString();
	}

	void SetButtonEnabled(bool value)
	{
		if (null == m_claimButton)
		{
			return;
		}

		m_claimButton.isEnabled = value;
	}

	void SetCompletedLabel(bool value)
	{
		if (null == m_completedLabel)
		{
			return;
		}

		m_completedLabel.enabled = value;
	}
}
