using UnityEngine;
using static SceneKit;

/// <summary>
/// The shop, loaded by GameController at the end of a run: the run's summary with the level bar, the item upgrades,
/// the achievements, the daily challenge, the button back to the start screen, the music and a debug button that adds
/// mangoes. SytemInit, with scene 0's prefabs, keeps the services that outlive a scene and makes the others again.
/// </summary>
[SceneAsset(2, "CharacterInfo")]
static class CharacterInfoScene
{
	static void Build()
	{
		StartScreenScene.Services(Add<SytemInit>("SytemInit"));
		// Popups are sorted for the back button by the depth of the camera that draws them.
		Go("UICamera", null, typeof(UICamera));
		// Pays the level-ups that the run made due.
		Go("LevellingSystem", null, typeof(LevellingSystem));
		Transform ui = Go("UI Root", null, typeof(UIRoot), typeof(UIPanel)).transform;

		CharacterInfo(ui);
		Upgrades(ui);
		UILabel balance = Label("MangoBalance", ui);
		Set(balance.gameObject.AddComponent<ShopMangoUI>(), "m_mango", balance);

		AchievementButton achievements = ButtonOf<AchievementButton>("AchievementButton", ui, "OnButtonPressed", "UI_ACHIEVEMENTS");
		UISprite alert = Add<UISprite>("Alert", achievements.transform);
		alert.gameObject.SetActive(false);
		Set(achievements, "m_alert", alert);
		Set(achievements, "m_popupPrefab", AchievementPopup());

		Set(ButtonOf<DailyButton>("DailyButton", ui, "OnButtonPressed", "UI_DAILY_CHALLENGE"), "m_popupPrefab", DailyPopup());
		SocialScreens.Leaderboard(ui);
		Set(ButtonOf<LoadLevelButton>("PlayAgainButton", ui, "OnButtonPressed", "UI_PLAY"), "m_levelName", "StartScreen");
		Set(Add<BgmPlayer>("BgmPlayer"), "m_bgmId", Bgm.START_SCREEN);
		// A debug tool: mangoes to try the upgrades with.
		ButtonOf<AddMangoButton>("AddMangoButton", ui, "AddMango");
	}

	/// <summary>The run's score and bonuses, the high score, the mangoes and the level with its XP bar.</summary>
	static void CharacterInfo(Transform ui)
	{
		ShopCharacterInfo info = Add<ShopCharacterInfo>("CharacterInfo", ui);
		Transform t = info.transform;
		Set(info, "m_currentScore", Label("Score", t));
		Set(info, "m_highScore", Label("HighScore", t));
		Set(info, "m_distance", Label("Distance", t));
		Set(info, "m_levelBonus", Label("LevelBonus", t));
		Set(info, "m_kickOffBonus", Label("KickOffBonus", t));
		Set(info, "m_dribbleBonus", Label("DribbleBonus", t));
		UILabel mango = Label("Mango", t);
		TweenNumber mangoTweener = mango.gameObject.AddComponent<TweenNumber>();
		mangoTweener.enabled = false;
		Set(info, "m_mango", mango);
		Set(info, "m_mangoTweener", mangoTweener);
		Set(info, "m_playerLevel", Label("Level", t));
		Set(info, "m_xpBar", Add<UIProgressBar>("XpBar", t));
		Set(info, "m_xpPercent", Label("XpPercent", t));

		LevelBonusAnimation bonus = Add<LevelBonusAnimation>("LevelBonusAnimation", t);
		bonus.gameObject.AddComponent<Animation>().clip = new AnimationClip("level_bonus", 1f);
		bonus.gameObject.SetActive(false);
		Set(info, "m_bonusAnim", bonus);
		Set(info, "m_particlePrefab", Prefab(Add<SelfDestroy>("LevelBonusParticle")).gameObject);

		UISprite upgradeAlert = Add<UISprite>("UpgradeAlert", t);
		upgradeAlert.gameObject.SetActive(false);
		Set(info, "m_alertIcon", upgradeAlert);
	}

	/// <summary>A grid that ShopUpgradeUI fills with a row an item, and the character that cheers a purchase.</summary>
	static void Upgrades(Transform ui)
	{
		ShopUpgradeUI upgrades = Add<ShopUpgradeUI>("Upgrades", ui);
		UIGrid grid = Add<UIGrid>("Grid", upgrades.transform);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		PopupCharacter character = Add<PopupCharacter>("Character", upgrades.transform);
		Animation cheer = character.gameObject.AddComponent<Animation>();
		cheer.playAutomatically = false;
		Set(cheer, "m_Animations", new[] { new AnimationClip("yeah", 1f) });

		ShopItemUI row = Add<ShopItemUI>("ShopItem");
		Set(row, "m_itemName", Label("Name", row.transform).gameObject.AddComponent<UILocalize>());
		Set(row, "m_description", Label("Description", row.transform).gameObject.AddComponent<UILocalize>());
		Transform upgrade = Go("Upgrade", row.transform).transform;
		Set(row, "m_upgradeRoot", upgrade);
		Set(row, "m_upgradeButton", Button("UpgradeButton", upgrade, row, "OnUpgradeButtonPressed", "UI_UPGRADE"));
		Set(row, "m_priceTag", Label("Price", upgrade));
		Set(row, "m_upgradeCompleteRoot", Go("UpgradeComplete", row.transform).transform);

		Set(upgrades, "m_itemUIPrefab", Prefab(row));
		Set(upgrades, "m_itemRoot", grid);
		Set(upgrades, "m_itemAnchor", upgrades.transform);
		Set(upgrades, "m_character", character);
	}

	/// <summary>A scrolled list of AchievementPopupItem rows, built by the popup when it opens.</summary>
	static AchievementPopup AchievementPopup()
	{
		AchievementPopup popup = Go("AchievementPopup", null, typeof(UIPanel)).AddComponent<AchievementPopup>();
		popup.GetComponent<UIPanel>().depth = 10;
		UIScrollView scrollView = Add<UIScrollView>("ScrollView", popup.transform);
		UIGrid grid = Add<UIGrid>("Grid", scrollView.transform);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		Button("CloseButton", popup.transform, popup, "OnCancelButtonPressed", "UI_CLOSE");

		AchievementPopupItem item = Add<AchievementPopupItem>("AchievementItem");
		Transform t = item.transform;
		Set(item, "m_slider", Add<UISlider>("Progress", t));
		Set(item, "m_icon", Add<UISprite>("Trophy", t));
		Set(item, "m_descriptions", Label("Description", t));
		Set(item, "m_stars", new[] { Add<UISprite>("Star", t) });
		Set(item, "m_progressLabel", Label("ProgressLabel", t));
		Transform reward = Go("Reward", t).transform;
		Set(item, "m_rewardRoot", reward);
		Set(item, "m_claimButton", Button("ClaimButton", reward, item, "OnClaim", "UI_CLAIM"));
		Set(item, "m_rewardLabel", Label("RewardLabel", reward));
		Set(item, "m_completeRoot", Go("Complete", t).transform);

		Set(popup, "m_popupItemPrefab", Prefab(item));
		Set(popup, "m_popupItemRoot", grid);
		Set(popup, "m_scrollViewPanel", scrollView);
		return Prefab(popup);
	}

	/// <summary>Today's challenge with its progress, reward and claim button; a claim tells the new balance.</summary>
	static Popup DailyPopup()
	{
		GameObject go = Go("DailyPopup", null, typeof(UIPanel), typeof(Popup), typeof(DailyView));
		go.GetComponent<UIPanel>().depth = 10;
		DailyView view = go.GetComponent<DailyView>();
		Set(view, "m_description", Label("Description", go.transform));
		Set(view, "m_progress", Add<UIProgressBar>("ProgressBar", go.transform));
		Set(view, "m_progressLabel", Label("Progress", go.transform));
		Set(view, "m_rewardLabel", Label("Reward", go.transform));
		Set(view, "m_claimButton", Button("ClaimButton", go.transform, view, "OnClaimButtonPressed", "UI_CLAIM"));
		Button("CloseButton", go.transform, go.GetComponent<Popup>(), "OnCancelButtonPressed", "UI_CLOSE");

		GameObject info = Go("InfoPopup", null, typeof(UIPanel), typeof(Popup), typeof(InfoView));
		info.GetComponent<UIPanel>().depth = 20;
		Set(info.GetComponent<InfoView>(), "m_overlay", Add<UISprite>("Overlay", info.transform).gameObject);
		Set(info.GetComponent<InfoView>(), "m_label", Label("Message", info.transform));
		Button("OkButton", info.transform, info.GetComponent<Popup>(), "OnOkButtonPressed", "UI_OK");
		Set(view, "m_infoPopupPrefab", Prefab(info.GetComponent<InfoView>()));
		return Prefab(go.GetComponent<Popup>());
	}
}
