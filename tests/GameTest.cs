// Test helpers: each test starts the game from the host as a new player, with its own data folder,
// and reads what the game logged.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Pelnelin;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    /// <summary>Starts the game and waits until the main menu shows, with analytics ready.</summary>
    protected void StartToMenu()
    {
        Host.Start();
        Host.Frames(1); // the preload starts the services
        WaitForFirebase();
        Host.Wait(2);
    }

    /// <summary>What a new process finds: the saved file, but nothing cached.</summary>
    protected static void NewProcess()
    {
        var saved = File.ReadAllBytes(DalDataManager.FilePath);
        DalDataManager.Reset();
        File.WriteAllBytes(DalDataManager.FilePath, saved);
    }

    /// <summary>Saves pets as collected, the way a completed mission does.</summary>
    protected static void CollectPets(params int[] ids)
    {
        foreach (var id in ids) PetDataManager.AddPet(id);
        PetDataManager.SaveCollectedPets();
        DalDataManager.Save();
    }

    /// <summary>Analytics get ready on a worker thread once the preload touched them.</summary>
    protected static void WaitForFirebase()
    {
        var clock = Stopwatch.StartNew();
        while (!Logged("FIREBASE IS READY!") && clock.ElapsedMilliseconds < 3000) Thread.Sleep(1);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
    }

    protected static bool Logged(string text)
    {
        lock (Engine.Log) return Engine.Log.Any(l => l.Contains(text));
    }

    protected static T Find<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

    public void Dispose()
    {
        string[] errors;
        lock (Engine.Log) errors = Engine.Log.Where(l => l.StartsWith("Error")).ToArray();
        Engine.Reset();
        DalDataManager.Reset();
        Directory.Delete(dataPath, true);
        Assert.Empty(errors); // no run may end in an error or exception in the game's code
    }
}
