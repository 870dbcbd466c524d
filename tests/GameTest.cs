using System;
using System.IO;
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

    public virtual void Dispose()
    {
        Engine.Reset(prefsFile);
        File.Delete(prefsFile);
    }
}
