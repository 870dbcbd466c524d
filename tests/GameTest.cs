using System;
using System.IO;
using System.Reflection;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset engine, its own PlayerPrefs file and no game singletons left from the last test.
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        foreach (var t in typeof(Data_Game).Assembly.GetTypes())
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.Name == "instance" || f.Name == "_instance") && !f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition)
                    f.SetValue(null, null);
        Engine.Reset(prefsFile);
    }

    public virtual void Dispose()
    {
        Engine.Reset(prefsFile);
        File.Delete(prefsFile);
    }
}
