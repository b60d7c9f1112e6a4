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

	/// <summary>Launches the game (scene 0) and runs its first frames.</summary>
	protected void Boot(int frames = 5)
	{
		EngineHost.Boot(dataDir);
		EngineHost.Step(frames);
	}

	public void Dispose()
	{
		EngineHost.Quit();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
