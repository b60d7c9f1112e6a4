/*
 * Checks the start screen on boot and on relaunch: the single service objects, the default
 * language and name, options saved when the popup closes, name editing and the exit popup.
 * Relaunch restarts the engine and steps five frames. Each test compares values before and after
 * it to show what was written to storage rather than held in memory.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scene 0: boot (job 1), options (16), edit name (17), back button and exit (25).</summary>
public class StartScreenTests : GameTest
{
	static PlayerPersistantData saved { get { return PlayerPersistantData.instance; } }

	static void Relaunch()
	{
		EngineHost.Restart();
		EngineHost.Step(5);
	}

	[Fact]
	public void FirstBootChoosesTheLanguageAndSavesADefaultNameThatTheNextStartFinds()
	{
		Boot();
		// Assert.Single shows that boot created no duplicate AchievementManager or Option objects.
		Assert.Single(Object.FindObjectsOfType<AchievementManager>());
		Assert.Single(Object.FindObjectsOfType<Option>());
		Assert.Equal(Option.Language.ENG, Option.instance.language);
		Assert.Equal("Play", GameObject.Find("PlayButton").GetComponentInChildren<UILabel>().text);
		string name = saved.data.name;
		// The generated default name begins with Runner and is set on the social player record as
		// well.
		Assert.StartsWith("Runner", name);
		Assert.Equal(name, saved.socialData.player.Name);
		Relaunch();
		Assert.Equal(name, saved.data.name);
		Assert.Equal(Option.Language.ENG, Option.instance.language);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void OptionsAreSavedOnCloseAndKeptAcrossARestart()
	{
		Boot();
		Press("OptionButton");
		Press("SoundOffButton");
		Press("JapaneseButton");
		Press("RankingOffButton");
		Press("CloseButton");
		Assert.True(SoundManager.instance.sfxMute);
		// Sound off is stored as 0 under soundOn once Close is pressed, before any restart.
		Assert.Equal(0, PlayerPrefs.GetInt("soundOn"));
		Relaunch();
		Assert.False(Option.instance.soundOn);
		Assert.True(SoundManager.instance.sfxMute);
		Assert.Equal(Option.Language.JP, Option.instance.language);
		Assert.True(saved.socialData.player.HideFromGlobal);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AnEditedNameIsTrimmedSavedAndKept()
	{
		Boot();
		Press("EditNameButton");
		UIInput input = GameObject.Find("NameInput").GetComponent<UIInput>();
		// Leading spaces, trailing spaces and the newline are all expected to be trimmed, leaving
		// Alice.
		input.value = "  Alice \n";
		input.Submit();
		Assert.Equal("Alice", saved.socialData.player.Name);
		Relaunch();
		Assert.Equal("Alice", saved.data.name);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void EscapeOpensTheExitPopupAndOkQuits()
	{
		Boot();
		Assert.Null(GameObject.Find("OkButton"));
		// Escape is down for one step and released on the next, which opens the exit popup whose
		// OkButton is pressed next.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
		EngineHost.Step();
		Press("OkButton");
		Assert.True(Application.isQuitting);
		Assert.Empty(EngineHost.errors);
	}
}
