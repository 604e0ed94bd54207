// Test helpers: each test starts the game from the host as a new player, with its own data folder,
// and reads what the game logged.
using System;
using System.IO;
using System.Linq;
using Pelnelin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        DalDataManager.Reset();
        Engine.Output = null;
    }

    /// <summary>Starts the game and waits until the main menu shows.</summary>
    protected void StartToMenu()
    {
        Host.Start();
        Host.Wait(2);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
    }

    protected static bool Logged(string text) => Engine.Log.ToList().Any(l => l.Contains(text));

    protected static T Find<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

    public void Dispose()
    {
        Engine.Reset();
        DalDataManager.Reset();
        Directory.Delete(dataPath, true);
    }
}
