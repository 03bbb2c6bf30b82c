using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the program: an empty engine, its own PlayerPrefs file and
/// no singleton left from the last test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Restart();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid().ToString("N") + ".json");
    }

    /// <summary>The program quits and starts again: only PlayerPrefs are kept.</summary>
    protected static void Restart()
    {
        EngineHost.Reset();
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
        {
            FieldInfo f = t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            if (f != null && !t.IsGenericTypeDefinition) f.SetValue(null, null);
        }
    }

    /// <summary>Runs frames for the given seconds of real time.</summary>
    protected static void Run(float seconds) => EngineHost.Run(seconds);

    public void Dispose()
    {
        EngineHost.Reset();
        File.Delete(PlayerPrefs.path);
    }
}
