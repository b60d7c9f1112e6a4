/*
 * Plays runs from the start screen to check the tutorial, in-game notices, music and effects, the
 * back button during play, pausing and the notice shown for older saved data. StartRun boots,
 * optionally with the tutorial, presses Play and waits until the game is in PLAY with the player
 * enabled. Sounds are checked through AudioSource.played, a record of clip names that tests clear
 * before the part they inspect. Persistence is checked by restarting the engine and looking again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = GamePlayAttribute.GameState;

/// <summary>Tutorial (job 21), in-game notices (22), sound (24), the back button in a run (25), pause and the update notice (26).</summary>
public class TutorialAndSoundTests : GameTest
{
	void StartRun(bool tutorial = false)
	{
		Boot(tutorial: tutorial);
		Press("PlayButton");
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.PLAY && player.enabled, 300));
	}

	[Fact]
	public void FirstRunPlaysTheTutorialWithArrowsThenNeverAgain()
	{
		StartRun(true);
		// Each prompt freezes the game with the arrow until its move: dodge left and back, jump the barriers, roll.
		foreach (KeyCode key in new[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S })
		{
			// A prompt shows as time scale 0 with a TutorialUI present, and its key must bring
			// scale back to 1 and remove it.
			Assert.True(EngineHost.StepUntil(() => Time.timeScale == 0f, 300));
			Assert.True(Object.FindObjectOfType<TutorialUI>());
			Key(key);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Object.FindObjectOfType<TutorialUI>());
		}
		// The tutorial flag becomes 1 in PlayerPrefs once the last prompt is done, and the player
		// must still be alive.
		Assert.True(EngineHost.StepUntil(() => PlayerPrefs.GetInt("tutorial") == 1, 300));
		Assert.False(player.isDead);
		EngineHost.Restart();
		EngineHost.Step(5);
		// After a restart no TutorialManager exists, and the tutorial is reached only through its
		// button, which loads the Tutorial scene alone.
		Assert.False(Object.FindObjectOfType<TutorialManager>());
		Press("TutorialButton");
		Assert.Equal("Tutorial", EngineHost.loadedScenes.Single());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ANoticeShowsForItsSeconds()
	{
		StartRun(true);
		UILabel notice = NotificationMessage.instance.GetComponentInChildren<UILabel>();
		Assert.True(EngineHost.StepUntil(() => notice.isVisible, 300));
		// This is the first tutorial notice: visible after 85 further steps and gone by 95.
		Assert.Equal("Swipe left or right to change lanes", notice.text);
		EngineHost.Step(85);
		Assert.True(notice.isVisible);
		EngineHost.Step(10);
		Assert.False(notice.isVisible);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void MusicAndEffectsPlayAsTheOptionsSayInPlayAndInTheShop()
	{
		Boot();
		Assert.Contains("bgm_ui", AudioSource.played);
		Press("OptionButton");
		Press("MusicOffButton");
		Press("CloseButton");
		Press("PlayButton");
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.PLAY && player.enabled, 300));
		// W makes the runner jump, so pc_jump is among the effects checked later.
		Key(KeyCode.W);
		// Far enough for a level-up; the first run is a new high score too.
		player.isInvincible = true;
		// Invincibility keeps the run going past 520, then is removed so the next crash ends the
		// run.
		Assert.True(EngineHost.StepUntil(() => PlayerScore.instance.distance > 520, 2000));
		player.isInvincible = false;
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		Assert.Contains("pc_jump", AudioSource.played);
		Assert.Contains("ui_whistle_continue", AudioSource.played);
		// With music off, bgm_game never plays while effects such as the whistle still do.
		Assert.DoesNotContain("bgm_game", AudioSource.played);
		Press("GiveUpButton");
		// After giving up, the running score and top score sounds play, and the first OK leads to
		// ui_level_up.
		Assert.True(EngineHost.StepUntil(() => AudioSource.played.Contains("ui_top_score"), 200));
		Assert.Contains("ui_running_score", AudioSource.played);
		Press("OkButton");
		Assert.Contains("ui_level_up", AudioSource.played);
		Press("OkButton");
		Assert.True(EngineHost.StepUntil(() => EngineHost.loadedScenes.Contains("CharacterInfo"), 60));
		// The record is cleared after the shop loads, so the two extra steps show that bgm_ui
		// stays silent there while music is off.
		AudioSource.played.Clear();
		EngineHost.Step(2);
		Assert.DoesNotContain("bgm_ui", AudioSource.played);

		// Music on, and the shop again after the start screen and a run: its music, and one of each service.
		Press("PlayAgainButton", 5);
		Press("OptionButton");
		Press("MusicOnButton");
		Press("CloseButton");
		PressPlay();
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		Press("GiveUpButton");
		AudioSource.played.Clear();
		// This time the record is cleared before the shop loads, and bgm_ui must play there with
		// music on.
		Assert.True(EngineHost.StepUntil(() => EngineHost.loadedScenes.Contains("CharacterInfo"), 200));
		EngineHost.Step(2);
		Assert.Contains("bgm_ui", AudioSource.played);
		// After two visits to the shop and a return to the start screen, each service type must
		// exist exactly once.
		foreach (System.Type service in new[] { typeof(SoundManager), typeof(Option), typeof(Localization), typeof(ChallengeManager),
			typeof(AchievementManager), typeof(SocialManager), typeof(RenderSettingManager), typeof(AppLiftNativeAd) })
			Assert.Single(Object.FindObjectsOfType(service));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void EscapeClosesTheGameplayPopupOnTop()
	{
		StartRun();
		Assert.True(EngineHost.StepUntil(() => game.gameState == State.RETRY, 900));
		// The first Escape closes ContinuePopup and moves the game to RESULT, and the second
		// closes the result popup.
		Key(KeyCode.Escape);
		Assert.False(GameObject.Find("ContinuePopup"));
		Assert.Equal(State.RESULT, game.gameState);
		Key(KeyCode.Escape);
		Assert.False(Object.FindObjectOfType<ResultPopup>());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PausingTheAppPausesTheRunUntilThePopupResumesIt()
	{
		StartRun();
		EngineHost.SendApplicationPause(true);
		EngineHost.Step();
		Assert.Equal(State.PAUSE, game.gameState);
		float z = player.transform.position.z;
		// Resuming the app alone does not restart the run: z stays fixed over 30 steps while the
		// pause popup is shown.
		EngineHost.SendApplicationPause(false);
		EngineHost.Step(30);
		Assert.Equal(z, player.transform.position.z);
		Assert.True(GameObject.Find("GamePlayUI/PausePopup/Title").GetComponent<UILabel>().isVisible);
		Press("ResumeButton");
		Assert.Equal(State.PLAY, game.gameState);
		EngineHost.Step(10);
		// After Resume, ten steps must move the runner more than 2 units forward.
		Assert.True(player.transform.position.z > z + 2f);
		// The back button closes it too.
		EngineHost.SendApplicationPause(true);
		// With the app paused again, Escape alone returns the game to PLAY.
		Key(KeyCode.Escape);
		Assert.Equal(State.PLAY, game.gameState);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void DataOfAnOlderVersionShowsTheUpdateNotice()
	{
		// Prefs written with PlayerPersistantData set to 1 make the boot show the update notice.
		File.WriteAllText(Path.Combine(dataDir, "playerprefs.json"), "{\"PlayerPersistantData\":1}");
		Boot();
		Assert.True(GameObject.Find("UI Root/UpdateNotificationPopup/Message").GetComponent<UILabel>().isVisible);
		Press("UI Root/UpdateNotificationPopup/OkButton");
		EngineHost.Step();
		Assert.False(Object.FindObjectOfType<UpdateNotificationPopup>());
		// After OK and a restart the notice does not appear again, so the change is kept across
		// launches.
		EngineHost.Restart();
		EngineHost.Step(5);
		Assert.False(Object.FindObjectOfType<UpdateNotificationPopup>());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void NewSoundsPlayAtTheMasterVolumeAndAFinishedEffectIsNoLongerPlaying()
	{
		Boot();
		SoundManager sound = SoundManager.instance;
		// The effect is expected at the 0.5 set here, while the music at a bgmVolume of 0.25 is
		// expected at 0.15, to four decimal places.
		sound.sfxVolume = 0.5f;
		sound.bgmVolume = 0.25f;
		sound.PlaySfx("UI_LEVEL_UP");
		sound.PlayBgm("BGM_GAME");
		AudioSource effect = sound.GetComponents<AudioSource>().Single(a => a.isPlaying && a.clip.name == "ui_level_up");
		Assert.Equal(0.5f, effect.volume);
		Assert.Equal(0.15f, sound.GetComponents<AudioSource>().Single(a => a.isPlaying && a.clip.name == "bgm_game").volume, 4);
		Assert.True(sound.IsSfxPlaying("UI_LEVEL_UP"));
		// The effect finishes within 60 steps, after which IsSfxPlaying, looked up by name,
		// reports false.
		Assert.True(EngineHost.StepUntil(() => !effect.isPlaying, 60));
		Assert.False(sound.IsSfxPlaying("UI_LEVEL_UP"));
		Assert.Empty(EngineHost.errors);
	}
}
