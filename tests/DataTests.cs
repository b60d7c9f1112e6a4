/*
 * Checks the game's data layer on a fresh launch: CSV tables read through Database, saved player
 * data, achievement progress, language switching and levelling. The constructor runs
 * GameTest.Boot, so each test starts on its own empty data folder after five stepped frames.
 * Saving and reloading are checked by calling Save and then EngineHost.Restart and fetching the
 * singletons again, so a test sees what came back from disk and not the object it changed. The
 * last three tests also assert that the engine logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenvaVio;

/// <summary>Issue 4: tables, saved player and achievement data, localization, levelling.</summary>
public class DataTests : GameTest
{
	public DataTests() { Boot(); }

	/// <summary>
	/// The same name always asks for the same singleton; after a restart it is created again and
	/// filled from whatever Save wrote.
	/// </summary>
	static PlayerPersistantData Player() { return PlayerPersistantData.GetInstanceOrCreate("PlayerInfo"); }

	[Fact]
	public void TablesReadEachColumnType()
	{
		CsvTable sfx = Database.instance["sfx"];
		Assert.Equal("BGM_UI", sfx.rows[0]);
		Assert.Equal("pc_glide", sfx["PC_GLIDE", "FILE_NAME"]);
		Assert.Equal(0.8f, sfx.GetFloat("PC_GLIDE", "VOLUME"));
		Assert.Equal(-1, sfx.GetInt("PC_JUMP", "CHANNEL"));
		Assert.True(sfx.GetBool("PC_GLIDE", "IS_LOOP"));
		Assert.False(sfx.GetBool("PC_JUMP", "IS_LOOP"));
		Assert.Equal(new[] { 1000, 5000, 20000 }, Database.instance["training"].GetIntArray("RUN_DISTANCE", "TARGETS"));
		// A missing row gives null rather than throwing, and so does a missing table on the next
		// line.
		Assert.Null(sfx["NO_SUCH_SOUND", "FILE_NAME"]);
		Assert.Null(Database.instance["no_such_table"]);
	}

	[Fact]
	public void PlayerDataStartsCleanAndIsLoadedAsSaved()
	{
		PlayerPersistantData first = Player();
		// The data folder is new, so the first fetch reports a clean install with zero currency
		// and level.
		Assert.True(first.cleanInstall);
		Assert.Equal((0, 0), (first.data.currency, first.data.level));
		first.data.currency = 120;
		first.data.highScore = 900;
		first.data.itemUpgrades[2] = 3;
		first.data.hasExtraTime = true;
		first.socialData.player.FBID = "fb1";
		first.Save();
		// Drops the running game but keeps the data folder, so the next Player() has to come from
		// the saved file.
		EngineHost.Restart();

		PlayerPersistantData loaded = Player();
		Assert.False(loaded.cleanInstall);
		Assert.Equal((120, 900, 3, true), (loaded.data.currency, loaded.data.highScore, loaded.data.itemUpgrades[2], loaded.data.hasExtraTime));
		Assert.Equal("fb1", loaded.socialData.player.FBID);
	}

	static Achievement PlayGames()
	{
		// The setup callback adds a RunXTimeAchievement with id PLAY_GAMES to the manager's
		// object; Single then fails if the manager lists none or more than one achievement with
		// that id.
		AchievementManager manager = TestWorld.Service<AchievementManager>(m => m.gameObject.AddComponent<RunXTimeAchievement>().achievementData.id = "PLAY_GAMES");
		return manager.achievements.Single(a => a.id == "PLAY_GAMES");
	}

	[Fact]
	public void AchievementProgressOutlivesARestart()
	{
		Player().Save(); // the first launch saves the player (SytemInit), recording the app version
		int before = PlayGames().progress;
		// The assertion below expects each of the two start_game messages to add one to progress,
		// and the total to still be there after the restart.
		Messenger.Invoke("start_game");
		Messenger.Invoke("start_game");
		Messenger.Invoke("end_game");
		EngineHost.Restart();
		Assert.Equal(before + 2, PlayGames().progress);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ChosenLanguageRelabelsAndFormatsTexts()
	{
		TestWorld.Service<Localization>();
		Option option = TestWorld.Service<Option>();
		UILabel title = SceneKit.Label("Title", null, "", "UI_DAILY_CHALLENGE");
		var challenge = new Challenge("RUN") { description = "CHALLENGE_RUN_DISTANCE", target = 500 };
		// Lets the new label and services run a frame before the language is switched.
		EngineHost.Step();

		option.language = Option.Language.ENG;
		Assert.Equal("Daily challenge", title.text);
		option.language = Option.Language.JP;
		Assert.Equal("Japanese", Localization.instance.currentLanguage);
		Assert.Equal("デイリーチャレンジ", title.text);
		// The challenge target 500 is put into the Japanese text, wrapped in an [FFCC00]...[-]
		// colour tag.
		Assert.Equal("[FFCC00]500[-] m 走る", challenge.GetLocalizedDescription());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void LevelUpPaysEachNewLevelsRewardWhileXpLasts()
	{
		PlayerData data = Player().data;
		LevellingSystem levels = LevellingSystem.GetInstanceOrCreate("LevellingSystem");
		data.totalScore = 1600; // level 0 ends at 500 XP, level 1 at 1500, level 2 at 3000

		while (levels.canLevelUp) levels.LevelUp();
		// 1600 XP passes the 500 and 1500 marks but not 3000, so the loop levels up twice and
		// stops at 2; the currency check expects 100 and 200 to be paid for those two levels.
		Assert.Equal(2, data.level);
		Assert.Equal(100 + 200, data.currency);
		Assert.Empty(EngineHost.errors);
	}
}
