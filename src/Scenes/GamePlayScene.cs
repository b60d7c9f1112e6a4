using UnityEngine;
using static SceneKit;

/// <summary>
/// The run, loaded additively by the start screen: the run's systems, GamePlayInit with the managers that lay the track
/// (and the level data they lay), GameController with the player and referee prefabs, and the HUD with the continue and
/// end-of-run popups. GameController is off in the scene: StartScreen turns it on when its start sequence ends.
/// </summary>
[SceneAsset(1, "GamePlay")]
static class GamePlayScene
{
	/// <summary>Where the UI roots sit, away from the track, so the buttons' colliders never stop a runner.</summary>
	static readonly Vector3 UI_POSITION = new Vector3(0f, 1000f, 0f);
	/// <summary>The x of the left, centre and right lanes.</summary>
	const float L = -Lane.WIDTH, C = 0f, R = Lane.WIDTH;

	static void Build()
	{
		GameObject systems = Go("GamePlaySystems", null, typeof(GamePlayAttribute), typeof(ScoringSystem), typeof(LevellingSystem),
			typeof(GamePlaySpeedUp), typeof(KickOffBonusManager), typeof(CoinSfxPlayer), typeof(DribbleBonusManager));
		GamePlayAttribute attribute = systems.GetComponent<GamePlayAttribute>();
		attribute.starterSpeed = 10f;
		attribute.strafeSpeed = 12f;
		attribute.bounceSpeed = 5f;
		attribute.gravity = 30f;
		attribute.jumpSpeed = 10f;
		// The flyer's body, centred 1 m above its feet, meets the flying mangoes.
		attribute.ascendHeight = ObjectConfiguration.FLY_HEIGHT - 1f;
		Go("ScreenFader", null, typeof(ScreenFader));
		// The ground the player and the referee stand on before the first floor.
		BoxCollider ground = Add<BoxCollider>("StartGround");
		ground.size = new Vector3(10f, 1f, 40f);
		ground.center = new Vector3(0f, -0.5f, -20f);

		// A low barrier to jump and a tall wall to dodge, laid by the level and by the tutorial.
		Obstacle barrier = ObstaclePrefab("Barrier", new Vector3(1.8f, 0.6f, 0.4f)), wall = ObstaclePrefab("Wall", new Vector3(1.6f, 2.5f, 1f));
		GamePlayInit init = Add<GamePlayInit>("GamePlayInit");
		Set(init, "m_coinManagerPrefab", CoinManagerPrefab());
		Set(init, "m_itemManagerPrefab", ItemManagerPrefab());
		Set(init, "m_levelManagerPrefab", LevelManagerPrefab(barrier, wall));
		Set(init, "m_obstacleManagerPrefab", Prefab(Add<ObstacleManager>("ObstacleManager")));

		GameController controller = Add<GameController>("GameController");
		controller.playerPref = PlayerPrefab();
		controller.refereerPref = RefereePrefab();
		controller.refereeStart = new Vector3(0f, 0f, -3f);
		Set(controller, "m_retryCost", 50);
		Set(controller, "m_gamePlayCameraPrefab", CameraPrefab());
		Set(controller, "m_invisibleWallPrefabs", new GameObject[0]);
		Set(controller, "m_distanceMarkers", new[] { 500, 1000, 2000, 5000 });
		controller.enabled = false;

		Transform ui = UI();
		PowerUps(systems, ui);
		Tutorial(barrier, wall);
		Sounds(controller.playerPref);
		PauseAndDebug(ui);
	}

	#region Characters
	static readonly AnimationClip RUN = new AnimationClip("run", 0.7f, WrapMode.Loop), IDLE = new AnimationClip("idle", 2f, WrapMode.Loop),
		JUMP = new AnimationClip("jump", 0.4f), JUMP_LOOP = new AnimationClip("jump_loop", 0.5f, WrapMode.Loop),
		DOUBLE_JUMP = new AnimationClip("double_jump", 0.4f), DODGE_LEFT = new AnimationClip("dodge_left", 0.3f),
		DODGE_RIGHT = new AnimationClip("dodge_right", 0.3f), ROLL = new AnimationClip("roll", 0.6f), DEAD = new AnimationClip("dead", 1f),
		KICK_OFF = new AnimationClip("kick_off", 1f), REFEREE_IDLE = new AnimationClip("referee_idle", 2f, WrapMode.Loop),
		WHISTLE = new AnimationClip("referee_whistle", 1f), ENDING = new AnimationClip("ending", 2f), RED_CARD = new AnimationClip("red_card", 1f),
		GLIDE = new AnimationClip("glide", 1f, WrapMode.Loop), ROCKET = new AnimationClip("rocket", 1f, WrapMode.Loop),
		KICK = new AnimationClip("kick", 0.5f);

	static AnimationSet Anim(AnimationClip clip) { return new AnimationSet { animation = clip }; }

	/// <summary>A character's parts that every GameCharacter needs, with its clips on an Animation beside them.</summary>
	static GameObject Character(string name, AnimationClip[] clips)
	{
		GameObject go = Go(name, null, typeof(CharacterController), typeof(CharacterData), typeof(AnimationManager), typeof(Animation));
		go.GetComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		Set(go.GetComponent<Animation>(), "m_Animations", clips);
		Set(go.GetComponent<AnimationManager>(), "m_animateObject", go.GetComponent<Animation>());
		Set(go.AddComponent<RunningBehaviour>(), "m_runningAnimation", Anim(RUN));
		JumpBehaviour jump = go.AddComponent<JumpBehaviour>();
		Set(jump, "m_jumpAnimations", new[] { Anim(JUMP) });
		Set(jump, "m_doubleJumpAnimations", new[] { Anim(DOUBLE_JUMP) });
		Set(jump, "m_jumpLoopAnimation", Anim(JUMP_LOOP));
		DodgeBehaviour dodge = go.AddComponent<DodgeBehaviour>();
		Set(dodge, "m_dodgeLeftAnimation", Anim(DODGE_LEFT));
		Set(dodge, "m_dodgeRightAnimation", Anim(DODGE_RIGHT));
		return go;
	}

	static Player PlayerPrefab()
	{
		GameObject go = Character("Player", new[] { RUN, IDLE, JUMP, JUMP_LOOP, DOUBLE_JUMP, DODGE_LEFT, DODGE_RIGHT, ROLL, DEAD, KICK_OFF, GLIDE, ROCKET, KICK });
		go.tag = Global.PLAYER_TAG;
		go.layer = Global.playerLayer;
		go.AddComponent<Rigidbody>().isKinematic = true;
		Set(go.AddComponent<RollBehaviour>(), "m_rollAnimations", new[] { Anim(ROLL) });
		Set(go.AddComponent<DeadBehaviour>(), "m_deadAnimation", Anim(DEAD));
		PlayerGameOverBehaviour over = go.AddComponent<PlayerGameOverBehaviour>();
		Set(over, "m_idleAnimations", new[] { Anim(IDLE) });
		GlidingBehaviour gliding = Set(go.AddComponent<GlidingBehaviour>(), "m_glidingAnimation", Anim(GLIDE));
		Set(Set(gliding, "m_dodgeLeftAnimation", Anim(DODGE_LEFT)), "m_dodgeRightAnimation", Anim(DODGE_RIGHT));
		Set(go.AddComponent<KickBehaviour>(), "m_runningAnimation", Anim(KICK));
		Set(go.AddComponent<RocketBehaviour>(), "m_rocketingAnimation", Anim(ROCKET));
		go.AddComponent<KeyboardInputHandler>();
		// Swipe lengths are in screen widths.
		Set(Set(go.AddComponent<TouchInputHandler>(), "m_swipeDistance", 0.05f), "m_maxSwipeDistance", 0.15f);
		go.AddComponent<PlayerCollisionHandler>();

		Player player = go.AddComponent<Player>();
		Transform t = go.transform;
		player.glider = Add<MeshRenderer>("Glider", t);
		player.magnet = Add<MeshRenderer>("Magnet", t);
		player.socks = Add<MeshRenderer>("Socks", t);
		player.shoes = Add<MeshRenderer>("Shoes", t);
		player.rocket = Add<MeshRenderer>("Rocket", t);
		player.magnetCollision = MagnetField("MagnetCollision", t);
		player.shoeMagnetCollision = MagnetField("ShoeMagnetCollision", t);
		MeshRenderer body = Add<MeshRenderer>("Body", t);
		body.material = new Material(Shader.Find("Diffuse"));
		Set(player, "m_body", body);
		Set(player, "m_ball", Add<MeshRenderer>("Ball", t));
		Transform cameraRoot = Go("CameraRoot", t).transform;
		cameraRoot.localPosition = new Vector3(0f, 3f, -5f);
		Set(player, "m_cameraRoot", cameraRoot);
		return Prefab(player);
	}

	static Collider MagnetField(string name, Transform parent)
	{
		SphereCollider field = Add<SphereCollider>(name, parent);
		field.isTrigger = true;
		field.radius = 4f;
		field.gameObject.AddComponent<MagnetCollisionHandler>().target = parent;
		return field;
	}

	static Referee RefereePrefab()
	{
		GameObject go = Character("Referee", new[] { RUN, JUMP, JUMP_LOOP, DOUBLE_JUMP, DODGE_LEFT, DODGE_RIGHT, REFEREE_IDLE, WHISTLE, ENDING, RED_CARD });
		MeshRenderer redCard = Add<MeshRenderer>("RedCard", go.transform);
		RefereeGameOverBehaviour over = go.AddComponent<RefereeGameOverBehaviour>();
		Set(over, "m_endingAnimations", new[] { Anim(ENDING), Anim(RED_CARD) });
		Set(over, "m_redCard", redCard);
		Referee referee = go.AddComponent<Referee>();
		Set(referee, "m_refereeMesh", Add<MeshRenderer>("Body", go.transform));
		Set(referee, "m_redCard", redCard);
		return Prefab(referee);
	}

	static GamePlayCamera CameraPrefab()
	{
		GameObject go = Go("GamePlayCamera", null, typeof(Camera), typeof(CameraFollow), typeof(GamePlayCamera));
		go.tag = "MainCamera";
		Set(go.GetComponent<CameraFollow>(), "m_translationInterpolationSpeed", new Vector3(10f, 10f, 10f));
		return Prefab(go.GetComponent<GamePlayCamera>());
	}
	#endregion

	#region Level data
	static CoinManager CoinManagerPrefab()
	{
		GameObject coin = Go("Mango", null, typeof(BoxCollider), typeof(Homing));
		coin.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
		CoinManager manager = Add<CoinManager>("CoinManager");
		Set(manager, "m_coinPrefab", Prefab(coin.AddComponent<Coin>()));
		return Prefab(manager);
	}

	/// <summary>
	/// One pick-up a power-up type, in ItemData.UpgradableTypes order, beside the behaviour of every item and booster.
	/// The hourglass counts in real time: it slows the game clock.
	/// </summary>
	static ItemManager ItemManagerPrefab()
	{
		var items = new Item[ItemData.UpgradableTypes.Length];
		for (int i = 0; i < items.Length; ++i)
		{
			Item item = Go(ItemData.UpgradableTypes[i].ToString(), null, typeof(BoxCollider)).AddComponent<Item>();
			items[i] = Prefab(Set(item, "m_itemData", new ItemData { itemType = ItemData.UpgradableTypes[i] }));
		}
		GameObject go = Go("ItemManager", null, typeof(ItemAttribute), typeof(FirecrackerDisabler), typeof(GliderItemBehaviour),
			typeof(ShoesItemBehaviour), typeof(SocksItemBehaviour), typeof(Mango2XItemBehaviour), typeof(FirecrackerItemBehaviour),
			typeof(RocketItemBehaviour), typeof(ExtraTimeItemBehaviour));
		Set(go.AddComponent<MagnetItemBehaviour>(), "m_magnetRunningAnimation", Anim(RUN));
		Set(go.AddComponent<VestItemBehaviour>(), "m_vestTexture", new Texture2D(1, 1));
		HourglassItemBehaviour hourglass = go.AddComponent<HourglassItemBehaviour>();
		hourglass.ignoreTimeScale = true;
		Set(Set(hourglass, "m_cameraTweenPosition", new Vector3(0f, 1.5f, -3f)), "m_cameraTweenRotation", new Vector3(10f, 0f, 0f));
		ItemManager manager = go.AddComponent<ItemManager>();
		Set(manager, "m_itemPrefabs", items);
		return Prefab(manager);
	}

	static Floor FloorPrefab(string name, float length)
	{
		Floor floor = Add<Floor>(name);
		BoxCollider patch = Add<BoxCollider>("Patch", floor.transform);
		patch.size = new Vector3(10f, 1f, length);
		patch.center = new Vector3(0f, -0.5f, length / 2f);
		patch.gameObject.AddComponent<FloorPatch>();
		return Prefab(floor);
	}

	static Obstacle ObstaclePrefab(string name, Vector3 size)
	{
		GameObject go = Go(name, null, typeof(BoxCollider));
		go.tag = Global.OBSTACLE_TAG;
		go.layer = Global.obstacleLayer;
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0f, size.y / 2f, 0f);
		return Prefab(go.AddComponent<Obstacle>());
	}

	static readonly CoinHeight COIN_HEIGHT = ObjectConfiguration.CreateDefaultCoinHeight();

	/// <summary>
	/// A floor's layout. Coins: one string a lane (left, centre, right), one character a row along the floor: '.' none,
	/// 'g' on the ground, 'j' on a jump arc, 'f' at flying height. Obstacles: a prefab and its x (lane) and z on the floor.
	/// </summary>
	static ObjectConfiguration Config(string name, string[] coins, params object[] obstacles)
	{
		var config = ScriptableObject.CreateInstance<ObjectConfiguration>();
		config.name = name;
		config.m_coinHeight = COIN_HEIGHT;
		config.CreateCoinLanes(coins[0].Length);
		for (int lane = 0; lane < coins.Length; ++lane)
			for (int row = 0; row < coins[lane].Length; ++row)
				config.m_coinLanes[lane].m_coins[row] = "gjf".IndexOf(coins[lane][row]);
		config.m_obstacles = new ObjectConfiguration.ObstacleLocation[obstacles.Length / 3];
		for (int i = 0; i < config.m_obstacles.Length; ++i)
			config.m_obstacles[i] = new ObjectConfiguration.ObstacleLocation { m_prefab = (Obstacle)obstacles[i * 3],
				m_position = new Vector3((float)obstacles[i * 3 + 1], 0f, (float)obstacles[i * 3 + 2]), m_rotation = Quaternion.identity };
		return config;
	}

	/// <summary>
	/// Puts obstacle i of a layout on a platform of its own, with the mangoes of its lane, that runs toward the runner at
	/// speed once it is 30 m ahead of the camera.
	/// </summary>
	static ObjectConfiguration Moving(ObjectConfiguration config, int i, float speed)
	{
		ObjectConfiguration.ObstacleLocation obstacle = config.m_obstacles[i];
		config.m_movingObjects = new[] { new ObjectConfiguration.MovingObjectLocation { m_name = "Moving" + obstacle.m_prefab.name,
			m_position = obstacle.m_position, m_rotation = Quaternion.identity, m_speed = speed, m_startDistance = 30f } };
		System.Array.Fill(config.m_coinLanes[(int)Lane.GetLane(obstacle.m_position.x) - 1].m_movingIndices, 0);
		obstacle.m_position = Vector3.zero;
		obstacle.m_movingParentIndex = 0;
		return config;
	}

	static LevelManager LevelManagerPrefab(Obstacle barrier, Obstacle wall)
	{
		LevelManager manager = Add<LevelManager>("LevelManager");
		Set(manager, "m_floorPrefabs", new[] { FloorPrefab("Floor", 30f) });
		Set(manager, "m_connectorPrefabs", new[] { FloorPrefab("Connector", 10f) });
		// Easy floors start with mangoes in the centre lane, where the run begins, and keep their first 20 m clear; one lays
		// a row long and dense enough for the dribble bonus (20 ground mangoes, each within 0.4 s of the last).
		Set(manager, "m_easyLevelConfigurations", new[] {
			Config("EasyBarrier", new[] { "........", "ggggjjjj", "........" }, barrier, C, 22f),
			Config("EasyWallLeft", new[] { "........................", "gggggggggggggggggggggggg", "........................" }, wall, L, 22f),
			Config("EasyWallRight", new[] { "......gg", "gggggg..", "........" }, wall, R, 20f, barrier, L, 26f) });
		Set(manager, "m_normalLevelConfigurations", new[] {
			Config("NormalWallCentre", new[] { "........", "gg......", "gggggggg" }, wall, C, 12f, barrier, L, 22f),
			Moving(Config("NormalBarrierCentre", new[] { "....gggg", "ggjjjj..", "........" }, barrier, C, 10f, wall, R, 20f), 0, 5f),
			Config("NormalTwoWalls", new[] { "........", "........", "gggggggg" }, wall, L, 8f, wall, C, 20f) });
		Set(manager, "m_hardLevelConfigurations", new[] {
			Config("HardZigZag", new[] { "....gggg", "ggg.....", "........" }, wall, L, 8f, wall, C, 16f, wall, R, 24f),
			Config("HardBarrierRow", new[] { "..jjjj..", "..jjjj..", "..jjjj.." }, barrier, L, 14f, barrier, C, 14f, barrier, R, 14f, wall, C, 24f),
			Moving(Config("HardLeftOnly", new[] { "gggg....", "........", "........" }, wall, C, 8f, wall, R, 8f, barrier, L, 20f), 2, 7f) });
		Set(manager, "m_flyingCoinConfigurations", new[] {
			Config("FlyCentre", new[] { "........", "ffffffff", "........" }),
			Config("FlySides", new[] { "ffffffff", "........", "ffffffff" }) });
		// Four easy floors, six normal ones, then hard to the end.
		Set(manager, "m_numDifficultyRepeatitions", new[] { 4, 6, -1 });
		return Prefab(manager);
	}
	#endregion

	#region Power-ups, boosters and kick-off balls
	/// <summary>The HUD of items and boosters, the kick-off ball and the sounds of a mango combo.</summary>
	static void PowerUps(GameObject systems, Transform ui)
	{
		Meter(ui);
		Boosters(ui);
		FriendAvatar avatar = Add<FriendAvatar>("FriendAvatar", ui);
		Transform t = avatar.transform;
		Set(avatar, "m_defaultAvatar", Add<UISprite>("DefaultAvatar", t));
		Set(avatar, "m_avatarTexture", Add<UITexture>("Avatar", t));
		Set(avatar, "m_friendScore", Label("RivalGap", t));
		Set(avatar, "m_throphy", Add<UISprite>("Trophy", t));

		GameObject ball = Go("KickOffBall", null, typeof(SphereCollider), typeof(ObjectBouncing));
		MeshRenderer picture = Add<MeshRenderer>("Picture", ball.transform);
		picture.material = new Material(Shader.Find("Diffuse"));
		KickOffBall kickOffBall = Set(ball.AddComponent<KickOffBall>(), "m_isSolidObject", false);
		Set(kickOffBall, "m_fbPicture", picture);
		Set(kickOffBall, "m_distanceText", Add<TextMesh>("Distance", ball.transform));
		Set(kickOffBall, "m_kickSfx", SoundFx.KICK);
		KickOffBonusManager kickOff = systems.GetComponent<KickOffBonusManager>();
		Set(kickOff, "m_ballPrefab", Prefab(kickOffBall));
		Set(kickOff, "m_defaultTexture", new Texture2D(1, 1));

		// Told of a mango before the dribble count is, so a combo's first mango plays the first sound.
		Set(systems.GetComponent<CoinSfxPlayer>(), "m_sfxList", new[] { "PC_COIN_1", "PC_COIN_2", "PC_COIN_3" });
	}

	/// <summary>The meter of the running effect; its icon blinks and a count shows the last seconds.</summary>
	static void Meter(Transform ui)
	{
		PowerMeter meter = Add<PowerMeter>("PowerMeter", ui);
		Transform t = meter.transform;
		Set(meter, "m_meter", Add<UISprite>("Meter", t));
		UISprite icon = Add<UISprite>("PowerIcon", t);
		Set(meter, "m_icon", icon);
		TweenAlpha blink = icon.gameObject.AddComponent<TweenAlpha>();
		blink.from = 1f;
		blink.to = 0.2f;
		blink.duration = 0.25f;
		blink.style = UITweener.Style.PingPong;
		blink.enabled = false;
		Set(meter, "m_iconTween", blink);
		CountDownUI countDown = Add<CountDownUI>("PowerCountDown", t);
		Set(countDown, "m_counter", Label("PowerCount", countDown.transform));
		Set(meter, "m_countDown", countDown);
	}

	/// <summary>Two offers at the start of a run, each a button; which booster each offers is drawn then.</summary>
	static void Boosters(Transform ui)
	{
		BoosterUI boosters = Add<BoosterUI>("BoosterUI", ui);
		for (int i = 1; i <= 2; ++i)
		{
			BoosterWidget widget = ButtonOf<BoosterWidget>("BuyBooster" + i + "Button", boosters.transform, "OnButtonPressed");
			// The widget buys its booster, then the whole offer closes.
			widget.GetComponent<UIButton>().onClick.Add(new EventDelegate(boosters, "OnButtonPressed"));
			Transform t = widget.transform;
			Set(widget, "m_icon", Add<UISprite>("Icon", t));
			Set(widget, "m_name", Label("Booster" + i + "Name", t).gameObject.AddComponent<UILocalize>());
			Set(widget, "m_price", Label("Booster" + i + "Price", t));
			Set(widget, "m_desc", Label("Booster" + i + "Description", t));
		}
		// Shown where a bought extra time waits for the end of the run.
		Go("ExtraTimeFlag", ui, typeof(ExtraTimeFlag)).GetComponent<UISprite>().enabled = false;
	}
	#endregion

	#region Tutorial, sound and pause
	/// <summary>
	/// The tutorial track of a first run, one configuration a floor (the start screen's camera, 6 m along the first floor,
	/// clears what lies behind it), its triggers across the three lanes: the runner's own input goes off, notices tell
	/// the moves, the game freezes with an arrow until the prompted move (dodge a wall, jump the barriers, roll), the
	/// power-up ahead runs shorter, then the input comes back and the tutorial is stored as played.
	/// </summary>
	static void Tutorial(Obstacle barrier, Obstacle wall)
	{
		ObjectConfiguration item = Config("TutorialItem", new[] { "...ggggg", "...ggggg", "...ggggg" },
			Set(Trigger<TutorialItemTrigger>("ItemNotice", "TUTORIAL_ITEM"), "m_effectDuration", 3f), C, 3f,
			Trigger<InputEnableTrigger>("InputOn", null), C, 20f, Trigger<TutorialEndTrigger>("EndNotice", "TUTORIAL_END"), C, 24f);
		Item magnet = Set(Go("TutorialMagnet", null, typeof(BoxCollider)).AddComponent<Item>(), "m_itemData", new ItemData { itemType = ItemData.ItemType.MAGNET });
		System.Array.Resize(ref item.m_obstacles, item.m_obstacles.Length + 1);
		item.m_obstacles[^1] = new ObjectConfiguration.ObstacleLocation { m_prefab = Prefab(magnet), m_position = new Vector3(C, 0.5f, 10f), m_rotation = Quaternion.identity };

		TutorialManager manager = Add<TutorialManager>("TutorialManager");
		Set(manager, "m_tutorialConfigs", new[] {
			Config("TutorialDodge", new[] { "....gg..", "gg......", "........" },
				Set(Trigger<InputEnableTrigger>("InputOff", "TUTORIAL_SWIPE"), "m_enableInputOncollide", false), C, 7f,
				Control(InputHandler.InputDirection.LEFT), C, 10f, wall, C, 17f,
				Trigger<TutorialTrigger>("SwipeNotice", "TUTORIAL_SWIPE"), C, 19f, Control(InputHandler.InputDirection.RIGHT), C, 21f, wall, L, 27f),
			Config("TutorialJumpRoll", new[] { "........", "gg....gg", "........" },
				Trigger<TutorialTrigger>("JumpNotice", "TUTORIAL_JUMP"), C, 2f, Control(InputHandler.InputDirection.UP), C, 8f,
				barrier, L, 12f, barrier, C, 12f, barrier, R, 12f,
				Trigger<TutorialTrigger>("RollNotice", "TUTORIAL_ROLL"), C, 18f, Control(InputHandler.InputDirection.DOWN), C, 22f),
			item });
		TutorialUI arrow = Add<TutorialUI>("TutorialUI");
		arrow.transform.position = UI_POSITION;
		Set(arrow, "m_arrowSprite", Add<UISprite>("Arrow", arrow.transform));
		Set(manager, "m_tutorialUIPrefab", Prefab(arrow));
	}

	/// <summary>A tutorial trigger that the runner passes through, across the three lanes, with the notice it shows.</summary>
	static T Trigger<T>(string name, string noticeKey) where T : TutorialTrigger
	{
		BoxCollider box = Add<BoxCollider>(name);
		box.size = new Vector3(6f, 3f, 0.5f);
		box.center = new Vector3(0f, 1.5f, 0f);
		T trigger = Set(box.gameObject.AddComponent<T>(), "m_isSolidObject", false);
		if (noticeKey != null) Set(trigger, "m_notificationMessage", noticeKey);
		return Prefab(trigger);
	}

	static ControlTrigger Control(InputHandler.InputDirection direction)
	{
		return Set(Trigger<ControlTrigger>("Control" + direction, null), "m_inputDirection", direction);
	}

	/// <summary>The run's music, the players of its effects and the sounds of the runner's moves.</summary>
	static void Sounds(Player player)
	{
		Add<GamePlayMusic>("GamePlayMusic");
		Add<ObstacleSfxPlayer>("ObstacleSfxPlayer");
		Add<ItemSfxPlayer>("ItemSfxPlayer");
		Set(player.GetComponent<JumpBehaviour>(), "m_soundFx", SoundFx.JUMP);
		Set(player.GetComponent<DodgeBehaviour>(), "m_soundFx", SoundFx.SWITCH_GROUND);
		Set(player.GetComponent<RollBehaviour>(), "m_soundFx", "PC_ROLL");
	}

	/// <summary>
	/// The pause popup, shown while a run is paused (the phone sent the app to the background), which resumes it when
	/// closed; the end of a run reporting the achievements; the debug labels of the runner's state.
	/// </summary>
	static void PauseAndDebug(Transform ui)
	{
		PausePopup pause = Add<PausePopup>("PausePopup", ui);
		Label("Title", pause.transform, "", "UI_PAUSED");
		Button("ResumeButton", pause.transform, pause, "OnOkButtonPressed", "UI_RESUME");
		Add<UpdateAchievementProgress>("UpdateAchievementProgress");
		GamePlayDebugInfo debug = Add<GamePlayDebugInfo>("GamePlayDebugInfo", ui);
		Set(debug, "m_playerState", Label("PlayerState", debug.transform));
		Set(debug, "m_canDodge", Label("CanDodge", debug.transform));
	}
	#endregion

	#region UI
	static Transform UI()
	{
		GameObject root = Go("GamePlayUI", null, typeof(UIRoot), typeof(UIPanel), typeof(BoxCollider));
		root.transform.position = UI_POSITION;
		Transform ui = root.transform;
		Go("UICamera", ui, typeof(Camera), typeof(UICamera));
		Counter<MangoCounter>("MangoCounter", ui);
		Counter<DistanceCounter>("DistanceCounter", ui);

		ReplayCountDown countDown = Add<ReplayCountDown>("ReplayCountDown", ui);
		Set(countDown, "m_counter", Label("Count", countDown.transform));
		// Counts in real time: the count-down stops the game clock.
		Set(countDown, "m_realTime", true);

		ContinuePopup popup = Add<ContinuePopup>("ContinuePopup", ui);
		Transform t = popup.transform;
		Set(popup, "m_messages", Label("Message", t, "", "MSG_CONTINUE").GetComponent<UILocalize>());
		Set(popup, "m_buttonLabel", Label("Cost", Button("RetryButton", t, popup, "OnConfirmButtonPressed").transform));
		Button("GiveUpButton", t, popup, "OnCancelButtonPressed", "UI_CANCEL");
		Set(popup, "m_progressBar", Add<UIProgressBar>("TimeBar", t));
		Popup notEnough = Add<Popup>("NotEnoughMangoPopup", t);
		Label("Message", notEnough.transform, "", "MSG_NOT_ENOUGH_MANGO");
		Button("OkButton", notEnough.transform, notEnough, "OnOkButtonPressed", "UI_OK");
		Set(popup, "m_notEnoughMangoPopup", notEnough);
		Set(popup, "m_children", new[] { notEnough });
		Set(popup, "m_replayCountDown", countDown);

		EndGameUIController end = Add<EndGameUIController>("EndGameUIController", ui);
		ResultPopup result = PopupPrefab<ResultPopup>("ResultPopup", "UI_NEW_HIGH_SCORE");
		Set(result, "m_scoreLabel", Label("Score", result.transform));
		Set(result, "m_scoreRunningSound", SoundFx.RUNNING_SCORE);
		Set(result, "m_topScoreSound", SoundFx.TOP_SCORE);
		Set(end, "m_resultPopupPrefab", result);
		LevelUpPopup levelUp = PopupPrefab<LevelUpPopup>("LevelUpPopup", "UI_LEVEL_UP");
		Set(levelUp, "m_playerLevel", Label("Level", levelUp.transform));
		Set(levelUp, "m_levelUpSoundFx", SoundFx.LEVEL_UP);
		Set(levelUp, "m_rewardLabel", Label("Reward", levelUp.transform));
		Set(levelUp, "m_bonusLabel", Label("Bonus", levelUp.transform, "", "UI_LEVEL_BONUS").GetComponent<UILocalize>());
		Set(end, "m_levelUpPopupPrefab", levelUp);
		return ui;
	}

	/// <summary>A HUD counter beside the label it writes.</summary>
	static void Counter<T>(string name, Transform ui) where T : GamePlayLabel
	{
		UILabel label = Label(name, ui);
		Set(label.gameObject.AddComponent<T>(), "m_label", label);
	}

	/// <summary>A popup prefab on its own panel, with a title and an OK button that closes it.</summary>
	static T PopupPrefab<T>(string name, string titleKey) where T : Popup
	{
		GameObject go = Go(name, null, typeof(UIPanel));
		go.transform.position = UI_POSITION;
		T popup = go.AddComponent<T>();
		Label("Title", go.transform, "", titleKey);
		Button("OkButton", go.transform, popup, "OnOkButtonPressed", "UI_OK");
		return Prefab(popup);
	}
	#endregion
}
