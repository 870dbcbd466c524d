/*
 * These tests run the game's analytics code against a local BmsServer. The server listens on a
 * free loopback port, and its address is put in the BMS_BASE_URL environment variable before any
 * test body runs. Until steps engine frames until a condition holds, because HTTP replies finish
 * off the main thread. Events then counts the events in each batch body the server recorded.
 * MiniScene gives the server a launch config and waits until BMSCtrler's private batch size shows
 * it, so the events sent after it are grouped by that size. Dispose resets the engine, then clears
 * the variable and stops the server.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using com.wonder.unionsdk;
using UnityEngine;
using UnityStub;
using Xunit;

// Analytics: UBDA events through BMSCtrler to the analytics server stand-in; WonderTracker; HTTP against 127.0.0.1.
public class AnalyticsTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so each test gets its own server,
    /// port and recorded batches.
    /// </summary>
    readonly BmsServer server = new BmsServer();

    public AnalyticsTests()
    {
        // Binding to port 0 lets the OS pick an unused port. The probe is stopped right away so
        // the server can bind the same number.
        var probe = new TcpListener(IPAddress.Loopback, 0); // a free port
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Start(port);
        Environment.SetEnvironmentVariable("BMS_BASE_URL", server.BaseUrl);
    }

    public override void Dispose()
    {
        base.Dispose();
        // Cleared so that a later test does not pick up this test's server address.
        Environment.SetEnvironmentVariable("BMS_BASE_URL", null);
        server.Stop();
    }

    // Steps frames (async continuations run on the loop) until done, at most 10 s of real time.
    static bool Until(Func<bool> done)
    {
        // The limit is in wall-clock time, not frames, since the replies come from other threads.
        // The 2 ms sleep between frames lets them arrive. A timeout returns false instead of
        // throwing, so the calling Assert names the wait that failed.
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 10) return false;
            Engine.Frame();
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>
    /// Counts the occurrences of the literal "act": key, one per event object. For example, a body
    /// holding four events gives 4.
    /// </summary>
    static int Events(string batch) => Regex.Matches(batch, "\"act\":").Count;

    // The scene's part BMSCtrler needs (Data_Game, LevelControl), with the launch config set on the server.
    void MiniScene(int log, int cacheCount)
    {
        // The config entry carries Application.version, so it matches the running app. In the
        // tests below, bmsPlayerLog 1 lets batches go out and 0 stops them; maxCacheCount is the
        // number of events per batch.
        server.ConfigJson = "{\"code\":0,\"msg\":\"ok\",\"data\":[{\"version\":\"" + Application.version + "\",\"config\":{\"bmsPlayerLog\":" + log + ",\"maxCacheCount\":" + cacheCount + "}}]}";
        new GameObject("Data_Game").AddComponent<Data_Game>();
        Engine.AddSceneComponent<LevelControl>(new GameObject("LevelControl"));
        Engine.Frame(); // Start: BMSCtrler asks for the launch config
        // The private fields are read by reflection. Seeing maxCacheCount reach the requested
        // value proves the config reply was applied before any event is sent.
        var ctrler = typeof(LevelControl).GetField("bmsCtrler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LevelControl.instance);
        var max = typeof(BMSCtrler).GetField("maxCacheCount", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True(Until(() => (int)max.GetValue(ctrler) == cacheCount), "launch config applied");
    }

    [Fact]
    public void PageAndButtonEventsReachTheServer()
    {
        GameHost.Boot(prefsFile);
        Assert.True(GameHost.StartLevel()); // home page shown and left, start button, in-game page
        Engine.ApplicationQuit();           // fewer than a batch (config.json: 5) go out on quit
        Assert.True(Until(() => server.Batches.Count == 1));
        string batch = server.Batches[0];
        Assert.Equal(4, Events(batch));     // a page's exit is no visit
        Assert.Contains("\"act\":\"page_into_home\"", batch);
        Assert.Contains("{\"act\":\"button_startGame_click\",\"wds\":\"按钮_开始游戏_点击\"", batch);
        Assert.Contains("\"act\":\"playGame_level_1\"", batch);
    }

    [Fact]
    public void LaunchConfigSetsTheBatchSizeAndHidingTheAppFlushes()
    {
        MiniScene(1, 2);
        for (int i = 0; i < 5; i++) UbdaEvents.button.shop.Send();
        Assert.True(Until(() => server.Batches.Count == 2));
        Assert.All(server.Batches, b => Assert.Equal(2, Events(b)));
        Assert.Contains("\"act\":\"button_shop_click\"", server.Batches[0]);

        Engine.ApplicationPause(true); // the fifth event goes out when the app is hidden
        Assert.True(Until(() => server.Batches.Count == 3));
        Assert.Equal(1, Events(server.Batches[2]));
        UbdaEvents.unlock.skin.Send(3);
        Engine.ApplicationQuit(); // and when it quits
        Assert.True(Until(() => server.Batches.Count == 4));
        Assert.Contains("\"act\":\"unlock_skin_3\"", server.Batches[3]);
    }

    [Fact]
    public void LaunchConfigCanTurnLoggingOff()
    {
        // With logging off, even quitting sends nothing. Stepping half a second gives any stray
        // send time to reach the server before the empty check.
        MiniScene(0, 3);
        for (int i = 0; i < 4; i++) UbdaEvents.button.shop.Send();
        Engine.ApplicationQuit();
        Engine.Step(0.5f);
        Assert.Empty(server.Batches);
    }

    [Fact]
    public void ABatchNotAnsweredWithCodeZeroIsSentFiveTimes()
    {
        // With a batch size of 1, the single setting event makes one batch. Because the server
        // answers code 1, that batch is sent again until there are five identical copies.
        MiniScene(1, 1);
        server.BatchAnswer = "{\"code\":1,\"msg\":\"busy\"}";
        UbdaEvents.button.setting.Send();
        Assert.True(Until(() => server.Batches.Count == 5));
        // Stepping and sleeping again shows that no sixth attempt follows the fifth.
        Engine.Step(0.5f);
        Thread.Sleep(200);
        Engine.Step(0.5f);
        Assert.Equal(5, server.Batches.Count);
        Assert.All(server.Batches, b => Assert.Equal(server.Batches[0], b));
    }

    [Fact]
    public void WonderTrackerPassesEventsToTheSdk()
    {
        new WonderTracker().CallEvent("level_start");
        Assert.Contains(UnionSdkUtils.Calls, c => c[0] == "UMEvent" && c[1] == "level_start");
    }

    [Fact]
    public async Task HttpCallsReachTheListener()
    {
        string config = server.BaseUrl + "/common/config/info", post = server.BaseUrl + "/common/user_op/save_op_data";
        Assert.Equal(server.ConfigJson, HTTP.GetSync(config));
        Assert.Contains("\"code\":0", HTTP.PostSync(post, "d_data=[1]"));
        // The three requests run at once, and their continuations run on the engine loop, so Until
        // must step frames for them to complete.
        Task<string> get = HTTP.Get(config), rq = HTTP.PostSyncRq(post, "d_data=[2]"), async = HTTP.Post(post, "d_data=[3]");
        Assert.True(Until(() => get.IsCompleted && rq.IsCompleted && async.IsCompleted));
        Assert.Equal(server.ConfigJson, await get);
        Assert.Contains("\"code\":0", await rq);
        Assert.Contains("\"code\":0", await async);
        // The requests may arrive in any order, so the recorded d_data values are sorted ordinally
        // before they are compared.
        var got = server.Batches;
        got.Sort(string.CompareOrdinal);
        Assert.Equal(new[] { "[1]", "[2]", "[3]" }, got);

        server.Gzip = true;                                  // compressed replies are read as text too
        Assert.Contains("\"code\":0", HTTP.PostSync(post, "d_data=[4]"));
        rq = HTTP.PostSyncRq(post, "d_data=[5]"); async = HTTP.Post(post, "d_data=[6]");
        Assert.True(Until(() => rq.IsCompleted && async.IsCompleted));
        Assert.Contains("\"code\":0", await rq);
        Assert.Contains("\"code\":0", await async);
        Assert.Equal(server.ConfigJson, HTTP.GetSync(config));

        // The failed request completes the task as faulted, and Task.Exception wraps the
        // WebException in an AggregateException.
        var missing = HTTP.Get(server.BaseUrl + "/nothing"); // a 404 fails the task
        Assert.True(Until(() => missing.IsCompleted));
        Assert.IsType<WebException>(missing.Exception.InnerException);
    }
}
