using System;
using System.IO;
using UnityEngine;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset engine, its own PlayerPrefs file and no game singletons left from the last test.
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        GameHost.ForgetSingletons();
        Engine.Reset(prefsFile);
    }

    // A private field of a game object's component (scene references, private state).
    internal static T F<T>(object o, string field) => GameHost.Get<T>(o, field);

    // Saved values as "key=value" pairs (int or string), written before the game reads them.
    internal static void Prefs(params string[] pairs)
    {
        foreach (var p in pairs) { var kv = p.Split('='); if (int.TryParse(kv[1], out int n)) PlayerPrefs.SetInt(kv[0], n); else PlayerPrefs.SetString(kv[0], kv[1]); }
    }

    public virtual void Dispose()
    {
        Engine.Reset(prefsFile);
        File.Delete(prefsFile);
    }
}
