using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using Object = UnityEngine.Object;

// The traps and enemies of the hazard level (Resources/LevelData/3.bytes) acting on the player.
public class HazardTests : GameTest
{
    [Fact]
    public void TrapKillsPlayer_FailedPageFollows_CountdownRestartsSameLevel()
    {
        var pc = Level3.Start(prefsFile);
        var page = GameHost.Get<GameObject>(UI_RestartPage.instance, "RestartPage");
        Level3.Swipes("right");                                   // stops against the dynamic thorn wall at (17, 10)
        Assert.Equal(new Vector3(16, 0.5f, 10), pc.transform.position);
        Assert.False(pc.IsDead());
        Assert.True(Level3.Until(pc.IsDead, 0.5f));               // its thorns come out 0.5 s after the touch
        Assert.False(pc.gameStarted);
        Assert.Equal("dead", pc.playerCharacter.GetComponent<Animator>().state);
        Engine.Step(0.7f);
        Assert.False(page.activeSelf);
        Engine.Step(0.15f);                                       // LevelControl.GotTrap 0.8 s after the death
        Assert.True(page.activeSelf);
        Assert.Equal("3", GameHost.Get<Text>(UI_RestartPage.instance, "countDownText").text);
        var creator = LevelCreator.instance;
        Engine.Step(2.9f);
        Assert.Same(creator, LevelCreator.instance);
        Assert.True(Level3.Until(() => LevelCreator.instance != creator, 0.3f));   // scene 0 again when the count ends
        Assert.True(GameHost.WaitBuilt());
        Assert.Equal("3", Data_Game.instance.GetNextLevelName());
        Assert.NotSame(pc, GameHost.Player);
        Assert.Equal(new Vector3(10, 0.5f, 10), GameHost.Player.transform.position);
        Assert.False(GameHost.Player.IsDead());
        Assert.False(GameHost.Get<GameObject>(UI_RestartPage.instance, "RestartPage").activeSelf);
    }

    // Each hazard kills on its own: on the level's own path, or placed beside the player's path (x, z).
    [Theory]
    [InlineData(null, 0, 0, "left,down")]                                      // fixed thorn of the thorn wall at (4, 5)
    [InlineData(null, 0, 0, "up,right")]                                       // umbrella's weapon at (13, 16)
    [InlineData("traps/dynamic_wall_thorn_right_22", 9, 10, "left")]           // thorn (ThornControl) while shown
    [InlineData("enemies/FollowingDogBox", 9, 10, "left")]                     // the dog set free follows the swipe
    [InlineData("enemies/Cannon_down", 10, 12, "")]                            // a bullet onto the player standing still
    [InlineData("enemies/DragonHouse", 10, 12, "")]                            // the dragon flies down at the player
    public void HazardKillsPlayer(string prefab, int x, int z, string swipes)
    {
        var pc = Level3.Start(prefsFile);
        if (prefab != null) Level3.Place(prefab, x, z);
        Level3.Swipes(swipes);
        Assert.True(Level3.Until(pc.IsDead, 10));
        Assert.False(pc.gameStarted);
    }

    [Fact]
    public void Thorns_KillOnlyWhileOut()
    {
        var pc = Level3.Start(prefsFile);
        var thorn = Level3.Place("traps/dynamic_wall_thorn_right_22", 10, 5).GetComponent<ThornControl>();
        thorn.data.showDuration = 0.05f; thorn.data.coolDownTime = 30;
        var attack = GameHost.Get<GameObject>(GameObject.Find("FloorThorn_1").GetComponent<FloorThornControl>(), "attackThorn");
        Assert.True(Level3.Until(() => !attack.activeSelf, 4));              // the floor thorn at (10, 7) retracts for 2 s
        Assert.Equal(Vector3.zero, thorn.go.transform.localScale);
        Level3.Swipes("down");                                               // over both to (10, 4)
        Assert.Equal(new Vector3(10, 0.5f, 4), pc.transform.position);
        Assert.False(pc.IsDead());
        Assert.True(Level3.Until(() => attack.activeSelf, 3));
        Level3.Swipes("up");                                                 // the hidden thorn lets it pass, the spikes do not
        Assert.True(pc.IsDead());
        Assert.InRange(pc.transform.position.z, 6f, 7.5f);
    }

    [Fact]
    public void Cannon_FiresOnItsCoolDownOnlyInPlay_BulletEndsAtTheFirstWall()
    {
        PlayerPrefs.SetInt("Level3", 2);
        GameHost.Boot(prefsFile);
        Func<int> bullets = () => Engine.SceneObjects.Count(g => g.GetComponent<CannonBulletControl>() && g.transform.position.z == 16);
        Engine.Step(3);
        Assert.Equal(0, bullets());                              // the cannon at (5, 16) holds fire before the level starts
        GameHost.StartLevel();
        Engine.Step(1.6f);
        Assert.Equal(0, bullets());
        Assert.True(Level3.Until(() => bullets() == 1, 0.4f));   // its cool-down is 2 s
        var bullet = Engine.SceneObjects.First(g => g.GetComponent<CannonBulletControl>() && g.transform.position.z == 16).transform;
        float x = bullet.position.x;
        Engine.Step(0.25f);
        Assert.Equal(8f * 0.25f, bullet.position.x - x, 2);      // bulletSpeed 8 a second, at the frame rate too
        Assert.True(Level3.Until(() => bullets() == 0, 1.2f));   // gone at the umbrella or the dragon house
    }

    [Fact]
    public void Umbrella_GrowsAfterItsCoolDown_AndFoldsBack()
    {
        PlayerPrefs.SetInt("Level3", 2);
        GameHost.Boot(prefsFile);
        var weapon = GameObject.Find("Umbrella_1").transform.Find("weapon");   // min 0.5, max 1; cool-down 2 s, up 1 s, down 0.3 s
        Assert.True(Level3.Until(() => weapon.localScale.x > 0.5f, 2.1f));
        Assert.True(Level3.Until(() => weapon.localScale.x == 1, 1.05f));
        Assert.True(Level3.Until(() => weapon.localScale.x == 0.5f, 0.35f));
        Engine.Step(1.9f);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), weapon.localScale);
    }

    [Fact]
    public void InvinciblePlayer_PassesUnharmed()
    {
        var pc = Level3.Start(prefsFile);
        UI_InGamePage.instance.UpdatePowerProgress(100);                     // a full power bar
        Assert.True(pc.IsInvincible());
        Level3.Swipes("right");                                              // against the dynamic thorn wall: no attack
        Engine.Step(1);
        Level3.Swipes("left,down");                                          // onto the fixed thorn at (4, 5)
        Engine.Step(1);
        Assert.Equal(new Vector3(4, 0.5f, 6), pc.transform.position);
        Assert.False(pc.IsDead());
        Assert.True(pc.gameStarted);
        Assert.False(GameHost.Get<GameObject>(UI_RestartPage.instance, "RestartPage").activeSelf);
    }
}

// The hazard level, reached through the saved progress, and small steps on it.
static class Level3
{
    public static PlayerControl Start(string prefsFile)
    {
        PlayerPrefs.SetInt("Level3", 2);                                     // Data_Game's saved level index: the third level
        GameHost.Boot(prefsFile);
        Assert.True(GameHost.StartLevel());
        return GameHost.Player;
    }

    public static GameObject Place(string prefab, float x, float z)
    {
        var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/" + prefab));
        go.transform.position = new Vector3(x, 0.5f, z);
        return go;
    }

    public static void Swipes(string swipes)
    {
        foreach (var s in swipes.Split(',', StringSplitOptions.RemoveEmptyEntries)) { GameHost.Swipe(s); GameHost.WaitStill(); }
    }

    public static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 1f / 60) Engine.Frame();
        return done();
    }
}
