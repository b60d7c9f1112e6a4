/*
 * Plays whole runs through the GameTest helpers: StartRun boots with the tutorial skipped, presses
 * play, waits until the runner takes keyboard input and steps one more frame. The tests then send
 * keys, touches or button presses and advance frames, often with StepUntil and a frame limit,
 * asserting on game state, score, counters, popups and saved PlayerPrefs. Several tests set
 * player.isInvincible so that the run goes on past obstacles, and turn it off when they need a
 * hit. Each test ends by asserting that the engine logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = GamePlayAttribute.GameState;

/// <summary>The run, from the start screen's play button to the shop.</summary>
public class GamePlayTests : GameTest
{
	/// <summary>Boots, presses play and runs until the runner takes the keys.</summary>
	void StartRun()
	{
		Boot();
		PressPlay();
		EngineHost.Step();
	}

	[Fact]
	public void RunForwardScoresAndTheTrackKeepsComing()
	{
		StartRun();
		// The nearest floor at the start is kept to check later that it has been destroyed once
		// the runner is far past it.
		Floor first = Object.FindObjectsOfType<Floor>().OrderBy(f => f.transform.position.z).First();
		EngineHost.Step(15);
		Assert.True(PlayerScore.instance.currentScore > 3);
		Assert.Equal(PlayerScore.instance.currentScore.ToString(), Text("DistanceCounter"));
		Assert.Equal(1f, game.timeScale);
		// Obstacles pass through the runner as they would with a power-up on.
		player.isInvincible = true;
		Assert.True(EngineHost.StepUntil(() => PlayerScore.instance.distance > 320, 1500));
		// Unity-style object truthiness: false once the floor has been destroyed.
		Assert.False(first);
		// New floors are expected more than 60 m ahead of the runner, and obstacles ahead too.
		Assert.Contains(Object.FindObjectsOfType<Floor>(), f => f.transform.position.z > player.transform.position.z + 60f);
		Assert.Contains(Object.FindObjectsOfType<Obstacle>(), o => o.transform.position.z > player.transform.position.z);
		// The speed multiplier is 1 at the start of the run and is expected to be 1.1 once the
		// distance has passed 320.
		Assert.Equal(1.1f, game.timeScale, 3);
		// The camera is expected to trail the runner by at most 7 m.
		Assert.InRange(GamePlayCamera.instance.transform.position.z, player.transform.position.z - 7f, player.transform.position.z);
		// Some obstacles ride a platform that runs toward the runner once it is 30 m ahead of the camera.
		Transform moving = Object.FindObjectsOfType<MovingObject>().OrderBy(m => m.transform.position.z).Last().GetComponentInChildren<Obstacle>().transform;
		float z = moving.position.z;
		Assert.True(EngineHost.StepUntil(() => moving.position.z < z, 600));
		// With the camera at most 7 m behind, a start 30 m ahead of the camera is still more than
		// 23 m, so more than 20 m, ahead of the runner.
		Assert.True(moving.position.z > player.transform.position.z + 20f);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void KeysDodgeJumpAndRoll()
	{
		StartRun();
		// Key presses and releases over two frames; the six extra frames let the lane change
		// finish.
		Key(KeyCode.A);
		EngineHost.Step(6);
		Assert.Equal(Lane.Index.LEFT, player.lane);
		Key(KeyCode.D);
		EngineHost.Step(6);
		Assert.Equal(Lane.Index.CENTER, player.lane);
		Key(KeyCode.W);
		EngineHost.Step(5);
		// Height five frames into a single jump, used as the mark that the double jump must beat
		// by 0.5.
		float single = player.transform.position.y;
		Assert.True(single > 1f);
		// Waits for the runner to land back in RUN before double jumping is allowed and tried.
		Assert.True(EngineHost.StepUntil(() => player.characterData.state == CharacterData.State.RUN, 30));
		game.canDoubleJump = true;
		Key(KeyCode.W);
		Key(KeyCode.W);
		EngineHost.Step(3);
		Assert.True(player.transform.position.y > single + 0.5f);
		// The roll is expected to have started by the end of Key's two frames.
		Key(KeyCode.S);
		Assert.Equal(CharacterData.State.ROLL, player.characterData.state);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void MangoesCollectedRaiseTheCounterAndALongRowPaysTheDribbleBonus()
	{
		StartRun();
		Assert.True(EngineHost.StepUntil(() => game.mango >= 2, 60));
		// One more frame lets the counter label catch up with the mango count.
		EngineHost.Step();
		Assert.Equal(game.mango.ToString(), Text("MangoCounter"));
		// Easy floors lay their mangoes in the centre lane, where the runner keeps.
		player.isInvincible = true;
		// Easy floors keep the mangoes in the runner's lane, so a long row is collected and the
		// bonus is expected to reach 5.
		Assert.True(EngineHost.StepUntil(() => PlayerScore.instance.dribbleBonus == 5, 600));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FrontalHitLeadsToRetryAndTimingOutEndsTheRun()
	{
		StartRun();
		// With no input the runner is expected to hit something head-on within 900 frames and
		// reach RETRY.
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		Assert.True(player.isDead);
		Assert.True(GameObject.Find("ContinuePopup").activeInHierarchy);
		Assert.Equal("50", Text("Cost"));
		// Left unanswered, the continue popup is expected to time out within 330 frames and show
		// the result popup.
		Assert.True(EngineHost.StepUntil(() => game.gameState != State.RETRY, 330));
		Assert.NotNull(Object.FindObjectOfType<ResultPopup>());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PaidRetryTakesTheCostDoublesItAndResumes()
	{
		StartRun();
		PlayerPersistantData.instance.data.currency = 120;
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		Press("RetryButton");
		// Paying the 50 retry leaves 120 - 50 = 70, and the next retry is expected to cost double,
		// 100.
		Assert.Equal(70, PlayerPersistantData.instance.data.currency);
		Assert.Equal(100, GameController.instance.retryCost);
		Assert.Equal(State.PLAY, game.gameState);
		float z = player.transform.position.z;
		EngineHost.Step(120);
		Assert.True(player.transform.position.z > z + 5f);
		// Not enough left for the next retry: the run ends.
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		// With 70 left and the cost now 100, Retry does not resume; the following OkButton press
		// leaves the game in RESULT.
		Press("RetryButton");
		Press("OkButton");
		Assert.Equal(State.RESULT, game.gameState);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void EndOfRunSavesTheScorePaysTheLevelUpBanksMangoesAndOpensTheShop()
	{
		StartRun();
		player.isInvincible = true;
		// Invincible until 520 m so that the run earns enough for level 1, then vulnerable so that
		// the next hit brings RETRY.
		Assert.True(EngineHost.StepUntil(() => PlayerScore.instance.distance > 520, 2000));
		player.isInvincible = false;
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		int mango = game.mango, score = PlayerScore.instance.currentScore;
		Press("GiveUpButton");
		Assert.NotNull(Object.FindObjectOfType<ResultPopup>());
		Press("OkButton");
		Assert.NotNull(Object.FindObjectOfType<LevelUpPopup>());
		Assert.Equal(1, PlayerPersistantData.instance.data.level);
		Press("OkButton");
		Assert.True(EngineHost.StepUntil(() => EngineHost.loadedScenes.Contains("CharacterInfo"), 60));
		Assert.Equal(score, PlayerPrefs.GetInt("player_data.high_score"));
		// The banked currency is the run's mangoes plus 100, the reward for reaching level 1, as
		// in the levelling data test; 30 mangoes would give 130.
		Assert.Equal(mango + 100, PlayerPrefs.GetInt("player_data.currency"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AKeyPressedWhileTheTutorialHoldsTheInputIsNotPlayedWhenItComesBack()
	{
		// Tutorial on: each prompt pauses time, and the test presses the key the prompt asks for.
		Boot(tutorial: true);
		Press("PlayButton");
		foreach (KeyCode key in new[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S })
		{
			Assert.True(EngineHost.StepUntil(() => Time.timeScale == 0f, 300));
			Key(key);
		}
		// A left key after the roll prompt, while the runner's own input is off, is gone when the input comes back.
		EngineHost.Step(10);
		// Pressed while the runner's own input is off after the roll prompt; the runner staying in
		// the centre lane shows the key was not replayed later.
		Key(KeyCode.A);
		Assert.True(EngineHost.StepUntil(() => PlayerPrefs.GetInt("tutorial") == 1, 300));
		Assert.Equal(Lane.Index.CENTER, player.lane);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SwipesAreReadWithTheDefaultDistancesAndBesideARestingFinger()
	{
		Boot();
		// Touch handlers as the inspector adds them, one with a second finger.
		var read = new List<InputHandler.InputDirection>[] { new List<InputHandler.InputDirection>(), new List<InputHandler.InputDirection>() };
		GameObject go = new GameObject("Touch");
		// Inactive while both handlers are added, so the second one's m_numPointer is already 2
		// before either is enabled.
		go.SetActive(false);
		TouchInputHandler[] handlers = { go.AddComponent<TouchInputHandler>(), SceneKit.Set(go.AddComponent<TouchInputHandler>(), "m_numPointer", 2) };
		go.SetActive(true);
		// Each handler writes into its own list and returns true from the callback.
		for (int i = 0; i < 2; i++) { var list = read[i]; handlers[i].inputReceiverCallback += d => { list.Add(d); return true; }; }
		// Finger 0 swipes 200 pixels left while finger 1 rests.
		var rest = new Touch { fingerId = 1, position = new Vector2(100f, 100f), phase = TouchPhase.Stationary };
		// Finger 0 starts at x 360 and moves about 66.7 pixels left on each of three frames to x
		// 160, while finger 1 stays still at (100, 100).
		Input.SetTouches(new Touch { position = new Vector2(360f, 640f), phase = TouchPhase.Began }, rest);
		EngineHost.Step();
		for (int i = 1; i <= 3; i++)
		{
			Input.SetTouches(new Touch { position = new Vector2(360f - 200f * i / 3f, 640f), phase = TouchPhase.Moved }, rest);
			EngineHost.Step();
		}
		Input.SetTouches(new Touch { position = new Vector2(160f, 640f), phase = TouchPhase.Ended }, rest);
		EngineHost.Step();
		Assert.Equal(new[] { InputHandler.InputDirection.LEFT }, read[0]);
		// Both handlers are expected to read one LEFT, including the one that takes two pointers,
		// even with the second finger resting.
		Assert.Equal(new[] { InputHandler.InputDirection.LEFT }, read[1]);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AHomableObjectHomesToTheRunnerThatEntersIt()
	{
		StartRun();
		player.isInvincible = true;
		// A trigger box placed 10 m ahead of and 1 m above the runner, with Homing at speed 50.
		GameObject go = new GameObject("Homable", typeof(BoxCollider), typeof(Homing), typeof(HomableObject));
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<Homing>().speed = 50f;
		go.transform.position = player.transform.position + new Vector3(0f, 1f, 10f);
		// Homing is expected to switch on once the runner enters the trigger, and to switch off
		// again within 30 frames with the object within 1 m of the runner.
		Assert.True(EngineHost.StepUntil(() => go.GetComponent<Homing>().enabled, 90));
		Assert.True(EngineHost.StepUntil(() => !go.GetComponent<Homing>().enabled, 30));
		Assert.InRange((go.transform.position - player.transform.position).magnitude, 0f, 1f);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void MangoesOnAMovingPlatformAreLaidOnlyOnceWithin80mOfTheRunner()
	{
		StartRun();
		player.isInvincible = true;
		float ahead = 0f;
		// Keeps the largest lead over the runner seen for any mango under a moving platform, until
		// the run has passed 300 m and at least one was ahead.
		Assert.True(EngineHost.StepUntil(() => {
			foreach (Coin coin in Object.FindObjectsOfType<Coin>())
				if (coin.GetComponentInParent<MovingObject>() != null)
					ahead = Mathf.Max(ahead, coin.transform.position.z - player.transform.position.z);
			return PlayerScore.instance.distance > 300 && ahead > 0f;
		}, 1500));
		// The lead is expected to stay within 80 m, as such mangoes are laid only once the runner
		// is within that distance.
		Assert.InRange(ahead, 1f, 80f);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void RandomLanePositionsReachTheThreeInnerLanes()
	{
		// 200 draws are expected to give exactly the three values -WIDTH, 0 and WIDTH, in sorted
		// order.
		float[] drawn = Enumerable.Range(0, 200).Select(i => Lane.GetRandomPosition()).Distinct().OrderBy(x => x).ToArray();
		Assert.Equal(new[] { -Lane.WIDTH, 0f, Lane.WIDTH }, drawn);
	}
}
