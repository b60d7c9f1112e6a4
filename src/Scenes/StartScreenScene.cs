using UnityEngine;
using static SceneKit;

/// <summary>
/// The start screen, scene 0: SytemInit with the prefab of each shared service, StartScreen with the spots where the
/// gameplay scene's runner, referee and camera wait, the music, and the menu: play, options, edit name, the tutorial page
/// of beginners, the exit popup that the back button opens and the notice of an update.
/// </summary>
[SceneAsset(0, "StartScreen")]
static class StartScreenScene
{
	static void Build()
	{
		Services(Add<SytemInit>("SytemInit"));

		StartScreen screen = Add<StartScreen>("StartScreen");
		Set(screen, "m_playerRoot", Go("PlayerRoot", screen.transform).transform);
		// The referee waits where it follows the runner, 3 m behind.
		Transform referee = Go("RefereeRoot", screen.transform).transform;
		referee.localPosition = new Vector3(0f, 0f, -3f);
		Set(screen, "m_refereeRoot", referee);
		// The camera looks back at them from ahead.
		Transform camera = Go("CameraRoot", screen.transform).transform;
		camera.localPosition = new Vector3(0f, 2f, 6f);
		camera.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Set(screen, "m_cameraRoot", camera);
		Set(screen, "m_playerLoopAnimation", Clip("idle", WrapMode.Loop));
		Set(screen, "m_playerStartAnimation", Clip("kick_off", WrapMode.Once));
		Set(screen, "m_refereeLoopAnimation", Clip("referee_idle", WrapMode.Loop));
		Set(screen, "m_refereeStartAnimation", Clip("referee_whistle", WrapMode.Once));
		Set(screen, "m_rewardPopupPrefab", SocialScreens.RewardPopup());

		// Popups are sorted for the back button by the depth of the camera that draws them, then of their panel.
		Transform ui = Go("UI Root", null, typeof(UIRoot), typeof(UIPanel)).transform;
		Go("UICamera", ui, typeof(UICamera));
		Set(screen, "m_uiRoot", ui.gameObject);
		Button("PlayButton", ui, screen, "BeginPlay", "UI_PLAY");
		Set(ButtonOf<OptionButton>("OptionButton", ui, "OnButtonPressed", "UI_OPTIONS"), "m_optionPopupPrefab", OptionPopup());

		UIInput input = Go("NameInput", ui, typeof(UIInput)).GetComponent<UIInput>();
		input.label = Label("NameLabel", input.transform);
		EditPlayerName editName = input.gameObject.AddComponent<EditPlayerName>();
		input.onSubmit.Add(new EventDelegate(editName, "Submit"));
		Set(ButtonOf<EditNameButton>("EditNameButton", ui, "OnButtonPressed", "UI_EDIT_NAME"), "m_inputField", editName);

		ExitPopup exit = Add<ExitPopup>("ExitPopup", ui);
		Label("Message", exit.transform, "", "UI_EXIT_CONFIRM");
		Button("OkButton", exit.transform, exit, "OnOkButtonPressed", "UI_OK");
		Button("CancelButton", exit.transform, exit, "OnCancelButtonPressed", "UI_CANCEL");
		Set(screen, "m_exitPopup", exit);

		Set(Add<BgmPlayer>("BgmPlayer"), "m_bgmId", Bgm.START_SCREEN);
		Set(ButtonOf<TutorialButton>("TutorialButton", ui, "OnButtonPressed", "UI_TUTORIAL"), "m_levelName", "Tutorial");
		// Over the menu when the saved data is of an older version.
		UpdateNotificationPopup update = Go("UpdateNotificationPopup", ui, typeof(UIPanel)).AddComponent<UpdateNotificationPopup>();
		update.GetComponent<UIPanel>().depth = 30;
		Set(update, "m_background", Add<UISprite>("Background", update.transform));
		Label("Message", update.transform, "", "UI_UPDATE_NOTICE");
		Button("OkButton", update.transform, update, "OnOkButtonPressed", "UI_OK");
	}

	/// <summary>
	/// The prefab of each service that SytemInit asks for; Option makes the Localization it reads. The shop has its
	/// SytemInit too, for the services that don't outlive a scene.
	/// </summary>
	internal static void Services(SytemInit init)
	{
		GameObject achievements = Go("AchievementManager", null, typeof(AchievementManager));
		Logic(achievements.AddComponent<RunningAchievement>(), "RUN_DISTANCE");
		Logic(achievements.AddComponent<GlidingAchievement>(), "GLIDE_DISTANCE");
		Logic(achievements.AddComponent<MangoCollectingAchievement>(), "COLLECT_MANGO");
		Logic(achievements.AddComponent<RunXTimeAchievement>(), "PLAY_GAMES");
		Set(Logic(achievements.AddComponent<GetXItemAchievement>(), "GET_MAGNET"), "m_itemType", ItemData.ItemType.MAGNET);
		Set(Logic(achievements.AddComponent<GetXItemAchievement>(), "GET_GLIDER"), "m_itemType", ItemData.ItemType.GLIDER);
		Logic(achievements.AddComponent<FBLikeAchievement>(), "FB_LIKE");
		Set(init, "m_achievementManagerPrefab", Prefab(achievements.GetComponent<AchievementManager>()));

		GameObject challenges = Go("ChallengeManager", null, typeof(ChallengeManager));
		AddChallenge<RunningChallenge>(challenges, "RUN_DISTANCE", 1000, 100);
		AddChallenge<MangoCollectingChallenge>(challenges, "COLLECT_MANGO", 100, 100);
		AddChallenge<RunXTimeChallenge>(challenges, "PLAY_GAMES", 3, 150);
		Set(init, "m_challengeManagerPrefab", Prefab(challenges.GetComponent<ChallengeManager>()));

		Localization localization = Prefab(Add<Localization>("Localization"));
		Set(init, "m_localizationPrefab", localization);
		Set(init, "m_optionPrefab", Prefab(Set(Add<Option>("Option"), "m_localisationPrefab", localization)));
		SoundManager sound = Add<SoundManager>("SoundManager");
		// Mango, move and whistle effects overlap: 2 channels drop most of them.
		sound.numSfxChanel = 8;
		Set(init, "m_soundManagerPrefab", Prefab(sound));
		Set(init, "m_renderSettingsPrefab", Prefab(Add<RenderSettingManager>("RenderSettingManager")));
		Set(init, "m_chartBoostManagerPrefab", Prefab(Add<ChartboostManager>("ChartboostManager")));
		Set(init, "m_socialManagerPrefab", Prefab(Add<SocialManager>("SocialManager")));
		Set(init, "m_appliftNativeAdPrefab", Prefab(Add<AppLiftNativeAd>("AppLiftNativeAd")));
		Set(init, "m_googleAnalyticsManager", Prefab(Add<GoogleAnalyticsManager>("GoogleAnalyticsManager")));
		Set(init, "m_wechatManager", Prefab(Add<WechatManager>("WechatManager")));
		Set(init, "m_backButtonManager", Prefab(Add<AndroidBackButtonManager>("AndroidBackButtonManager")));
		NotificationMessage notification = Add<NotificationMessage>("NotificationMessage");
		Set(notification, "m_label", Label("Message", notification.transform));
		Set(init, "m_notificationPrefab", Prefab(notification));
	}

	static AchievementLogic Logic(AchievementLogic logic, string id)
	{
		return Set(logic, "m_achievementData", new Achievement { id = id });
	}

	static void AddChallenge<T>(GameObject manager, string id, int target, int reward) where T : ChallengeLogic
	{
		Challenge data = new Challenge(id) { description = "CHALLENGE_" + id, target = target, reward = reward };
		Set(manager.AddComponent<T>(), "m_data", data);
	}

	static AnimationSet Clip(string name, WrapMode wrapMode)
	{
		return new AnimationSet { animation = new AnimationClip(name, 1f, wrapMode) };
	}

	/// <summary>
	/// Each setting is a pair of buttons, the one of the current state disabled; the languages in Option.Language order.
	/// Switching notifications on asks for a confirmation first. Closing saves.
	/// </summary>
	static OptionPopup OptionPopup()
	{
		OptionPopup popup = Go("OptionPopup", null, typeof(UIPanel)).AddComponent<OptionPopup>();
		popup.GetComponent<UIPanel>().depth = 10;
		Transform t = popup.transform;
		Label("Title", t, "", "UI_OPTIONS");
		Label("Music", t, "", "UI_MUSIC");
		Set(popup, "m_musicOnButton", Button("MusicOnButton", t, popup, "OnMusicOnButtonPressed"));
		Set(popup, "m_musicOffButton", Button("MusicOffButton", t, popup, "OnMusicOffButtonPressed"));
		Label("Sound", t, "", "UI_SOUND");
		Set(popup, "m_soundOnButton", Button("SoundOnButton", t, popup, "OnSounOnButtonPressed"));
		Set(popup, "m_soundOffButton", Button("SoundOffButton", t, popup, "OnSoundOffButtonPressed"));
		Label("Notifications", t, "", "UI_NOTIFICATIONS");
		Set(popup, "m_notificationOnButton", Button("NotificationOnButton", t, popup, "OnNotificationOnButtonPressed"));
		Set(popup, "m_notificationOffButton", Button("NotificationOffButton", t, popup, "OnNotificationOffButtonPressed"));
		Label("Ranking", t, "", "UI_SHOW_IN_RANKING");
		Set(popup, "m_rankingOnButton", Button("RankingOnButton", t, popup, "OnGlobalRankingOnButtonPressed"));
		Set(popup, "m_rankingOffButton", Button("RankingOffButton", t, popup, "OnGlobalRankingOffButtonPressed"));
		Label("Language", t, "", "UI_LANGUAGE");
		string[,] languages = {
			{ "English", "English" }, { "TraditionalChinese", "繁體中文" }, { "SimplifiedChinese", "简体中文" },
			{ "Japanese", "日本語" }, { "Thai", "ภาษาไทย" }, { "Bahasa", "Bahasa Indonesia" } };
		UIButton[] languageButtons = new UIButton[languages.GetLength(0)];
		for (int i = 0; i < languageButtons.Length; ++i)
		{
			languageButtons[i] = Button(languages[i, 0] + "Button", t, popup, "On" + languages[i, 0] + "ButtonPressed");
			Label("Label", languageButtons[i].transform, languages[i, 1]);
		}
		Set(popup, "m_languageButtons", languageButtons);
		SocialScreens.SNSSettings(t);
		Button("CloseButton", t, popup, "OnCancelButtonPressed", "UI_CLOSE");

		Popup confirm = Go("NotificationPopup", null, typeof(UIPanel)).AddComponent<Popup>();
		confirm.GetComponent<UIPanel>().depth = 20;
		Label("Message", confirm.transform, "", "UI_NOTIFICATIONS");
		Button("OkButton", confirm.transform, confirm, "OnConfirmButtonPressed", "UI_OK");
		Button("CancelButton", confirm.transform, confirm, "OnCancelButtonPressed", "UI_CANCEL");
		Set(popup, "m_notificationPopupPrefab", Prefab(confirm));
		return Prefab(popup);
	}
}
