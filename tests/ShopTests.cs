/*
 * Tests the CharacterInfo scene reached at the end of a run: the score summary and level-up
 * payout, buying an item upgrade, claiming achievements and the daily challenge. FinishRun writes
 * a run's figures into PlayerScore and the saved PlayerData, saves, and loads the scene. Tests
 * that check persistence call EngineHost.Restart and read the reloaded data through the player
 * property, which is looked up on each access.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenvaVio;

/// <summary>The shop scene that a run ends in: its summary, the upgrades, the achievements and the daily challenge.</summary>
public class ShopTests : GameTest
{
	PlayerData player { get { return PlayerPersistantData.instance.data; } }

	/// <summary>Leaves the player's data as a finished run of that distance and those bonuses does, and loads the shop.</summary>
	void FinishRun(float distance, int dribbleBonus, int kickOffBonus, int mangoes)
	{
		PlayerScore score = PlayerScore.GetInstanceOrCreate("PlayerScore");
		score.distance = distance;
		score.dribbleBonus = dribbleBonus;
		score.kickOffBonus = kickOffBonus;
		// The level's bonus is scaled by 0.01, so it is stored as a fraction.
		score.levelBonus = CharacterLevelDb.instance.GetLevelBonus(player.level) * 0.01f;
		score.currentScoreCopy = score.currentScore;
		score.levelBonusScoreCopy = score.levelBonusScore;
		// The level-bonus animation is asked for only when the level bonus adds points.
		score.shouldPlayLevelBonusAnimation = score.levelBonusScore > 0;
		player.lastScore = score.currentScore;
		player.totalScore += score.currentScore;
		// Keeps the better of the stored high score and this run's score.
		player.highScore = Mathf.Max(player.highScore, score.currentScore);
		// The run's mangoes are added and saved before the scene loads, so the scene's totals
		// include them.
		player.currency += mangoes;
		PlayerPersistantData.instance.Save();
		Application.LoadLevel("CharacterInfo");
		EngineHost.Step(2);
	}

	[Fact]
	public void ShowsTheRunAndPaysTheLevelUpItMadeDue()
	{
		Boot();
		FinishRun(550f, 30, 20, 40);

		// The labels reach their final values over several frames, so the check waits for level,
		// score and mango together, up to 300 steps.
		Assert.True(EngineHost.StepUntil(() => Text("Level") == "2" && Text("Score") == "611" && Text("Mango") == "140", 300));
		Assert.Equal("550", Text("Distance"));
		Assert.Equal("30", Text("DribbleBonus"));
		Assert.Equal("20", Text("KickOffBonus"));
		Assert.Equal("611", Text("HighScore"));
		EngineHost.Restart();
		Assert.Equal(1, player.level);
		// A currency of 140 after the restart shows that the shown payout was written to saved
		// data.
		Assert.Equal(140, player.currency);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AnUpgradeBoughtLastsLongerInTheNextRun()
	{
		Boot();
		FinishRun(100f, 0, 0, 500);

		// Press returns the button, which is kept to read its sibling Description label and its
		// enabled state after the purchase.
		UIButton upgrade = Press("ITEM_MAGNET_NAME/Upgrade/UpgradeButton");
		// 500 mangoes less the 200 price leave 300, and itemUpgrades[1], the magnet's slot, now
		// holds tier 2.
		Assert.Equal(300, player.currency);
		Assert.Equal(2, player.itemUpgrades[1]);
		Assert.True(GameObject.Find("Character").GetComponent<Animation>().IsPlaying("yeah"));
		// One step lets the description refresh to the tier-2 duration of 7 seconds.
		EngineHost.Step();
		Assert.Equal("Pull in mangoes for 7 seconds.", upgrade.transform.parent.parent.Find("Description").GetComponent<UILabel>().text);
		Assert.False(upgrade.isEnabled);

		Press("PlayAgainButton");
		Assert.Equal("StartScreen", Application.loadedLevelName);
		EngineHost.Step(5);
		Press("PlayButton");
		// Within 30 steps of pressing play, the saved tier must have reached the item data, giving
		// the magnet 7 seconds.
		Assert.True(EngineHost.StepUntil(() => ItemManager.instance.itemData[1].effectDuration == 7f, 30));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AnAchievementClaimedPaysAndIsSaved()
	{
		Boot();
		var log = new System.IO.StringWriter();
		Debug.log = log;
		// Five start_game messages bring PLAY_GAMES to its bronze tier, so two achievements await
		// claiming.
		for (int run = 0; run < 5; ++run) Messenger.Invoke("start_game");
		player.highScore = 2000; // unlocks the Facebook like, whose claim opens the page
		FinishRun(100f, 0, 0, 0);

		Assert.True(GameObject.Find("AchievementButton").transform.Find("Alert").gameObject.activeSelf);
		Press("AchievementButton");
		// The two claims together bring currency to 600, and the like's claim also logs the page
		// URL being opened.
		Press("ClaimButton");
		Press("ClaimButton");
		Assert.Equal(600, player.currency);
		Assert.Contains("Application.OpenURL: " + SocialManager.FB_PAGE_URL, log.ToString());
		// After the restart, both the paid currency and the bronze tier of PLAY_GAMES must still
		// be there.
		EngineHost.Restart();
		Assert.Equal(600, player.currency);
		Assert.Equal(Achievement.Tier.BRONZE, AchievementManager.instance.achievements.First(a => a.id == "PLAY_GAMES").tier);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TheDailyChallengeCountsInPlayAndClaimedPaysOnceAndIsSaved()
	{
		Boot();
		// Today's challenge, whichever it is, is reached by one run that collects a mango.
		Challenge challenge = ChallengeManager.instance.ActiveItem.data;
		// The target is changed on the live challenge object, so the progress counted during the
		// run is compared against 1.
		challenge.target = 1;
		PressPlay();
		Assert.True(EngineHost.StepUntil(() => game.gameState == GamePlayAttribute.GameState.RETRY, 900));
		Press("GiveUpButton");
		Press("OkButton");
		Assert.True(EngineHost.StepUntil(() => EngineHost.loadedScenes.Contains("CharacterInfo"), 60));
		// The saved challenge progress is 1 once the run's result reaches the shop.
		Assert.Equal(1, PlayerPrefs.GetInt("challenge.current"));

		int currency = player.currency;
		Press("DailyButton");
		Assert.Equal("1/1", Text("Progress"));
		Assert.Contains("env_freekick_cheer", AudioSource.played);
		Press("ClaimButton");
		// A second press finds the claim button disabled, so the reward is added only once.
		Assert.False(Press("ClaimButton").isEnabled);
		Assert.Equal(currency + challenge.reward, player.currency);
		// The info view reports the updated total, built from the same currency value.
		Assert.Equal("You now have " + player.currency + " mangoes.", Object.FindObjectOfType<InfoView>().transform.Find("Message").GetComponent<UILabel>().text);
		EngineHost.Restart();
		Assert.Equal(currency + challenge.reward, player.currency);
		Assert.Equal(Challenge.Status.CLAIMED, ChallengeManager.instance.ActiveItem.data.status);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AnAchievementUnlocksWhenItsProgressReachesTheTarget()
	{
		Boot();
		var unlocks = new System.Collections.Generic.List<string>();
		// Each unlock is logged with the achievement id, its progress and the unclaimed count at
		// that moment, e.g. "PLAY_GAMES 5 1".
		AchievementManager.instance.achievementUnlockCallback += (a, prev, next) => unlocks.Add(a.id + " " + a.progress + " " + AchievementManager.instance.unclaimedCount);
		for (int run = 0; run < 5; ++run) Messenger.Invoke("start_game"); // the 5th run reaches the bronze target of 5
		EngineHost.Step();

		Assert.Equal(new[] { "PLAY_GAMES 5 1" }, unlocks);
		// Progress is also written to PlayerPrefs under a key made from the achievement id.
		Assert.Equal(5, PlayerPrefs.GetInt("achievement_PLAY_GAMES_progress"));
		Assert.Contains("pc_achievement", AudioSource.played);
		Assert.Empty(EngineHost.errors);
	}
}
