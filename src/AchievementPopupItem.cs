/*
 * Shows one achievement as a scroll-list row and lets the player claim its reward. Setting
 * achievement redraws the row through UpdateProgression, and setting scrollRoot fits the row's
 * width to the panel. OnClaim calls Achievement.Claim, then redraws either at once or, when the
 * claim button has a TweenScale, after that tween finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaVio;

[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(AutoResizeWidget))]
[RequireComponent(typeof(UIDragScrollView))]
[RequireComponent(typeof(BoxCollider))]
public class AchievementPopupItem : CustomBehaviour
{
	#region constants
	const string STAR_INACTIVE_ICON = "icon_star_off";
	/// <summary>
	/// Indexed by tierIndex + 1 (NONE 0, BRONZE 1, SILVER 2, GOLD 3), so the trophy shows the tier
	/// already reached.
	/// </summary>
	static string[] TROPHY_ICONS = new string[]{"icon_normal_trophy", "icon_bronze_trophy", "icon_silver_trophy", "icon_gold_trophy"};
	/// <summary>
	/// Also indexed by tierIndex + 1, which names the tier the current target leads to; GOLD reuses
	/// the gold star.
	/// </summary>
	static string[] STAR_ICONS = new string[]{"icon_star_bronze_on", "icon_star_silver_on", "icon_star_gold_on", "icon_star_gold_on"};
	#endregion


	[SerializeField] UISlider m_slider;
	[SerializeField] UISprite m_icon;
	[SerializeField] UILabel m_descriptions;
	[SerializeField] UIButton m_claimButton;
	[SerializeField] UILabel m_rewardLabel;
	[SerializeField] UISprite[] m_stars;
	[SerializeField] UILabel m_progressLabel;

	[SerializeField] Transform m_rewardRoot;
	[SerializeField] Transform m_completeRoot;

	[SerializeField] TweenColor m_progressBarTweenColor;

	[SerializeField] SelfDestroy m_rewardCollectFxPrefab;

	[SerializeField] int m_anchorWidthOffset;

	/// <summary>
	/// One font size per Option.Language value; the array is used only when its length equals
	/// Option.Language.MAX.
	/// </summary>
	[SerializeField] int[] m_desciptionSizes;

	Achievement m_achievement;
	public Achievement achievement
	{ 
		set 
		{	
			m_achievement = value;
			//update progression
			if ( value != null ) {
				UpdateProgression();
			}
		} 
	}

	public UIPanel scrollRoot { 
		set 
		{
			// A null panel leaves the current sizing untouched.
			if ( null == value ) { return; }
			//AutoResizeWidget doesn't support automatic parent's container sizing, so update manually
			gameObject.GetComponent<AutoResizeWidget>().UpdateAnchor(value, m_anchorWidthOffset);
		}
	}

	EventDelegate m_onClaimButtonFinishAnimate;
	void Awake()
	{
		if ( null != m_claimButton ) {
			// Built once, so that OnClaim and ClaimReward add and remove the same delegate
			// instance on the tween's onFinished.
			m_onClaimButtonFinishAnimate = new EventDelegate(ClaimReward);
		}
	}

	void UpdateProgression()
	{
		if ( null == m_achievement ) {
			// With no achievement, the claim button is shown disabled.
			EnableButton(false, Achievement.Tier.BRONZE);
			return;
		}

		//calculate progress in percentage
		float progress = m_achievement.currentProgressPercent;
		int currentTarget = m_achievement.currentTarget;

		//update reward/unlock panel
		if ( m_achievement.tier.CompareTo(Achievement.Tier.GOLD) >= 0 ) {
			if (null != m_completeRoot) {
				m_completeRoot.gameObject.SetActive(true);
			}
			if (null != m_rewardRoot ) {
				m_rewardRoot.gameObject.SetActive(false);
			}
		} else {
			if (null != m_completeRoot) {
				m_completeRoot.gameObject.SetActive(false);
			}
			if (null != m_rewardRoot ) {
				m_rewardRoot.gameObject.SetActive(true);
			}
			if (null != m_rewardLabel) {
				m_rewardLabel.text = m_achievement.nextReward.ToString();
			}
		}

		if (null != m_descriptions) {
			m_descriptions.text = AchievementManager.GetLocalizedAchievementDescription(m_achievement, m_achievement.tier);
			m_descriptions.trueTypeFont = Localization.instance.currentLanguageFont;

			if ( null != Option.instance ) {
				if ( (null != m_desciptionSizes) && (m_desciptionSizes.Length == (int)Option.Language.MAX) ) {
					m_descriptions.fontSize = m_desciptionSizes[(int)Option.instance.language]; 
				}
			}
		}

		// Example: tier NONE gives 0, so a met target lights the bronze star while the plain
		// trophy is shown.
		var starIndex = m_achievement.tierIndex + 1;
		m_stars[0].spriteName = ( progress >= 1 ) ? STAR_ICONS[starIndex] : STAR_INACTIVE_ICON;

		if (null != m_slider) {
			m_slider.value = progress;
		}
		if (null != m_icon) {
			m_icon.spriteName = TROPHY_ICONS[starIndex];
		}
		if (null != m_progressLabel) {
			// Once the target is met, the label shows target/target, e.g. 50/50 even when progress
			// is 60; otherwise it shows e.g. 30/50.
			if ( progress >= 1 ) {
				m_progressLabel.text = currentTarget.ToString();
			} else {
				m_progressLabel.text = m_achievement.progress.ToString();
			}
			m_progressLabel.text += "/" + currentTarget.ToString();
		}

		EnableButton(m_achievement.canClaim, m_achievement.tier);

		//disable tween color and restore color to default
		if (null != m_progressBarTweenColor) {
			// The bar colour tween runs only while a claim is pending. When it stops, the sprite
			// is reset to the tween's from colour so it does not stay mid-fade.
			m_progressBarTweenColor.enabled = m_achievement.canClaim;
			if (!m_achievement.canClaim) {
				var sprite = m_progressBarTweenColor.gameObject.GetComponent<UISprite>();
				sprite.color = m_progressBarTweenColor.from;
			}
		}
	}

	void EnableButton(bool _enable, Achievement.Tier _tier)
	{
		if ( null == m_claimButton ) { return; }

		//enable button by changing sprite color
		UIWidget[] widgets = m_claimButton.gameObject.GetComponentsInChildren<UIWidget>();
		for ( int i=0; i<widgets.Length; i ++ ) 
		{	
			// The button's own widget is skipped, so only its children are recoloured.
			if ( widgets[i].transform == m_claimButton.transform ) {
				continue;
			}

			if ( _enable ||  (_tier == Achievement.Tier.MAX) ) {
				//if the max tier has been reached or it could be claimed, set normal color
				widgets[i].color = m_claimButton.defaultColor;
			} else {
				//set disabled color to under an unfinished achievement
				widgets[i].color = m_claimButton.disabledColor;
			}
		}
		m_claimButton.isEnabled = _enable;
	}

	//Call back from "Claim" button
	public void OnClaim()
	{
		//System Layer calculating achievement reward
		m_achievement.Claim();

		//check if has animation adding
		var buttonAnimation = (null != m_claimButton) ? m_claimButton.gameObject.GetComponent<TweenScale>() : null;
		// With a TweenScale, the redraw waits for the press animation to finish; otherwise the row
		// updates at once. Either way, Claim has already advanced the tier.
		if ( null != buttonAnimation ) {
			//Wait for the button did finish animate
			buttonAnimation.onFinished.Add(m_onClaimButtonFinishAnimate);
		} else {
			//Updating UI if there is no animation
			ClaimReward();
		}


		if (null != m_rewardCollectFxPrefab) {
			// The collect effect is parented to the claim button, at its origin with unit scale.
			var spawnInstance = Instantiate(m_rewardCollectFxPrefab) as SelfDestroy;
			spawnInstance.transform.parent = m_claimButton.transform;
			spawnInstance.transform.localPosition = Vector3.zero;
			spawnInstance.transform.localScale = Vector3.one;

			spawnInstance.gameObject.layer = Global.waterLayer;
		}
	}

	void ClaimReward()
	{
		//update progress...
		UpdateProgression();

		var buttonAnimation = (null != m_claimButton) ? m_claimButton.gameObject.GetComponent<TweenScale>() : null;
		if ( null != buttonAnimation ) {
			// Removing the delegate makes the deferred redraw run once per claim rather than on
			// every later tween finish.
			buttonAnimation.onFinished.Remove(m_onClaimButtonFinishAnimate);
		}
	}
}
