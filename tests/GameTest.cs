using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts clean, with PlayerPrefs in its own file and the console captured.
/// </summary>
public abstract class GameTest : IDisposable {
	private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
	private readonly TextWriter console = Console.Out;
	protected readonly StringWriter log = new StringWriter();

	protected GameTest() {
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
		Host.Reset();
		Console.SetOut(log);
	}

	public void Dispose() {
		Console.SetOut(console);
		File.Delete(prefs);
	}

	/// <summary>
	/// Boots the game and waits on the main menu with the levels loaded.
	/// </summary>
	protected static Levels Boot() {
		Scenes.Boot();
		Assert.True(Scenes.RunUntil(() => Host.LoadedScenes.Contains(Scenes.MainMenu) && Object.FindObjectOfType<Levels>().Loaded));
		Host.Run(1);
		return Object.FindObjectOfType<Levels>();
	}

	/// <summary>
	/// The same game after a restart: objects gone, PlayerPrefs kept.
	/// </summary>
	protected static Levels Restart() {
		Host.Reset(true);
		return Boot();
	}
}
