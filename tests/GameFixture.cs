using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as a fresh launch on its own empty data folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Debug.log = null;
		// No network here: the game's connectivity check (LeaderboardView) is pointed at a closed port of this machine.
		System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9");
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
	}

	/// <summary>Launches the game (scene 0) and runs its first frames; runs skip the tutorial unless asked for.</summary>
	protected void Boot(int frames = 5, bool tutorial = false)
	{
		EngineHost.Boot(dataDir);
		if (!tutorial) PlayerPrefs.SetInt("tutorial", 1);
		EngineHost.Step(frames);
	}

	protected static GamePlayAttribute game { get { return GamePlayAttribute.instance; } }
	protected static Player player { get { return GameController.instance.player; } }

	/// <summary>The button the example's press finds: by its GameObject's name or the end of its path, an enabled one first.</summary>
	protected static UIButton Button(string path)
	{
		UIButton[] named = EngineHost.AllObjects().Where(g => ("/" + PathOf(g)).EndsWith("/" + path))
			.Select(g => g.GetComponent<UIButton>()).Where(b => b != null).ToArray();
		return named.FirstOrDefault(b => b.isEnabled) ?? named.First();
	}

	static string PathOf(GameObject g) { return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name; }

	protected static UIButton Press(string path, int frames = 1)
	{
		UIButton button = Button(path);
		UICamera.Click(button.gameObject);
		EngineHost.Step(frames);
		return button;
	}

	protected static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		EngineHost.Step();
		Input.SetKey(key, false);
		EngineHost.Step();
	}

	protected static string Text(string label) { return GameObject.Find(label).GetComponent<UILabel>().text; }

	/// <summary>Presses play on the start screen and runs until the runner takes the keys.</summary>
	protected static void PressPlay()
	{
		Press("PlayButton");
		Assert.True(EngineHost.StepUntil(() => game.gameState == GamePlayAttribute.GameState.PLAY && player.enabled
			&& player.GetComponent<KeyboardInputHandler>().enabled, 300));
	}

	public void Dispose()
	{
		EngineHost.Quit();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
