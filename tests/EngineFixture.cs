using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh player: no objects, a new persistentDataPath, time at zero.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Persistent;

    protected EngineTest()
    {
        Debug.ToConsole = false;
        Persistent = Path.Combine(Path.GetTempPath(), "puzzle-tests-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Persistent;
        Engine.LevelLoader = null;
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Persistent, true); } catch (IOException) { }
    }
}
