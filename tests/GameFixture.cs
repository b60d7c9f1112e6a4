using System;
using System.IO;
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

	public void Dispose()
	{
		EngineHost.Quit();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
