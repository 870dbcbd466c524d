/*
 * Each test sets PlayerPrefs, boots the game from the prefs file and checks what the saved
 * progress built. It checks which level file was built, judged by the end point's position and the
 * road-dot total, along with the home page and HUD texts, the player's skin, the UUID and the
 * per-object data read from the level file. At and Text look up objects and private HUD text
 * fields by name.
 */
using System.Globalization;
using UnityEngine;
using UnityStub;
using UnityEngine.UI;
using Xunit;

// Starting the game (scene 0, saved progress, home page and HUD) and loading a level from its file.
public class StartTests : GameTest
{
    /// <summary>
    /// GameObject.Find returns null for an unknown name, so a missing object fails the test with a
    /// null reference here.
    /// </summary>
    static Vector3 At(string name) => GameObject.Find(name).transform.position;
    static string Text(Component c, string field) => GameHost.Get<Text>(c, field).text;

    [Fact]
    public void SceneZeroBuildsTheSavedLevelAndShowsHomeAndHudWithSavedCoinsAndLevel()
    {
        // Saved coins 57 and level index 1; the HUD shows the coins as saved and the level one
        // higher, "2".
        PlayerPrefs.SetInt("Coins3", 57);
        PlayerPrefs.SetInt("Level3", 1);
        GameHost.Boot(prefsFile);
        Engine.Step(1f);

        Assert.Equal(new Vector3(6, 0.5f, 1), At("endpoint"));           // level 2's file
        Assert.Equal(12, LevelControl.instance.curLevelTotalRoadDots);
        Assert.Equal(new Vector3(1, 0.5f, 1), GameHost.Player.transform.position);
        var hud = UI_HUD.instance;
        Assert.True(GameHost.Get<GameObject>(UI_StartPage.instance, "StartPage").activeSelf);
        Assert.True(GameHost.Get<GameObject>(hud, "HudPage").activeSelf);
        Assert.Equal("57", Text(hud, "coinsText"));
        Assert.Equal("2", Text(hud, "curLevel"));
        Assert.False(GameHost.Player.gameStarted);                      // waits for the home page's slide
        Assert.True(GameHost.StartLevel());
        Assert.False(GameHost.Get<GameObject>(UI_StartPage.instance, "StartPage").activeSelf);
    }

    [Fact]
    public void ASavedLevelPastTheListStartsTheFirstLevel()
    {
        // Index 7 lies past the level list, so the first level's file is built, as its end point
        // and its 11 dots show.
        PlayerPrefs.SetInt("Level3", 7);
        GameHost.Boot(prefsFile);
        Assert.Equal(new Vector3(1, 0.5f, 5), At("endpoint"));           // level 1's file
        Assert.Equal(11, LevelControl.instance.curLevelTotalRoadDots);
    }

    [Fact]
    public void AFirstStartMakesAUuidOnce()
    {
        GameHost.Boot(prefsFile);
        string uuid = PlayerPrefs.GetString("UUID", "");
        // A 32-character id is made and saved on the first boot; the second boot reads it back and
        // neither replaces nor rewrites it.
        Assert.Equal(32, uuid.Length);
        Assert.Equal(uuid, Data_Game.instance.UUID);
        GameHost.Boot(prefsFile);
        Assert.Equal(uuid, Data_Game.instance.UUID);
        Assert.Equal(uuid, PlayerPrefs.GetString("UUID", ""));
    }

    [Fact]
    public void EachObjectTypeOfTheLevelFileGetsItsData()
    {
        // Index 2 builds the level with the hazards and platforms checked below.
        PlayerPrefs.SetInt("Level3", 2);
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");              // a device with comma decimals
        // The level file is parsed during Boot under the German culture, so each decimal below
        // only matches if parsing ignores the device culture. The finally block restores the
        // culture even if Boot throws, which keeps other tests unaffected.
        try { GameHost.Boot(prefsFile); } finally { CultureInfo.CurrentCulture = culture; }
        T C<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

        Assert.Equal(52, LevelControl.instance.curLevelTotalRoadDots);
        var ball = C<ThornBallData>("ThornBall_1");
        Assert.Equal(3f, ball.movingSpeed);
        Assert.Equal(new Vector3(11, 0.5f, 10), ball.movingStartPos);
        Assert.Equal(new Vector3(15, 0.5f, 10), ball.movingEndPos);
        Assert.Equal(new Vector3(1, 1, 1), C<UmbrellaData>("Umbrella_1").maxScale);
        Assert.Equal(1f, C<UmbrellaData>("Umbrella_1").scaleUpDuration);
        Assert.Equal(1f, C<ThornData>("Thorn_1").showDuration);            // the file's values equal the defaults here
        Assert.Equal(500f, C<ExplosionBlockData>("ExplosionBlock_1").explosionForce);
        var tp = C<TeleportData>("Teleport_1");
        // Teleport 1 leads to teleport 2 at (16, 0.5, 6), the exit that the platform route takes.
        Assert.Equal((1, 2, new Vector3(16, 0.5f, 6)), (tp.id, tp.targetId, tp.targetPos));
        Assert.Equal((2f, 8f), (C<CannonData>("Cannon_1").coolDownTime, C<CannonData>("Cannon_1").bulletSpeed));
        Assert.Equal((10f, 6f), (C<FollowingDogData>("FollowingDogBox_1").livingTime, C<FollowingDogData>("FollowingDogBox_1").movingSpeed));
        var mfp = C<MultiFunctionPlatformData>("MultiFunctionPlatform_1");
        Assert.Equal((24, 21), (mfp.leftTopId, mfp.leftBottomId));
        Assert.NotNull(GameObject.Find("MultiFunctionPlatform_1").GetComponentInChildren<CannonControl>());   // its sub-objects
        Assert.Equal(2f, C<SimplePlatformData>("SimplePlatform_1").stayTime);
        var el = C<ElevatorData>("Elevator_1");
        Assert.Equal((3f, 1f, new Vector3(7, 0.5f, 4)), (el.movingSpeed, el.stayTime, el.movingStartPos));
        Assert.Equal(2f, C<FloorThornData>("FloorThorn_1").coolDownTime);
        var dr = C<DragonData>("DragonHouse_1");
        Assert.Equal((1, 6f, 1), (dr.movingDirection, dr.movingSpeed, dr.wallFlashFxId));
        Assert.Equal(2.5f, C<MagicBoxData>("MagicBox_1").duration);
        var tr = C<TrampolineData>("Trampoline_2");
        Assert.Equal((1, 1, 2, 20f), (tr.direction, tr.groupId, tr.itemId, tr.speed));
        // Static walls with objDataParam: the tag, the thorn child, and for type 2 the dynamic control.
        var fixedWall = GameObject.Find("FixedThornWall_1");
        Assert.Equal("FixedThornWall", fixedWall.tag);
        Assert.Equal(new Vector3(0, 0, 0.5f), fixedWall.GetComponentInChildren<FixedThornControl>().transform.localPosition);   // pos0=0,0,0.5
        Assert.Equal(1.15f, fixedWall.GetComponent<BoxCollider>().size.x, 3);
        // Only the type 2 wall gets the dynamic control; the fixed wall has none.
        Assert.NotNull(C<DynamicThornWallControl>("DynamicThornWall_1"));
        Assert.Null(C<DynamicThornWallControl>("FixedThornWall_1"));
    }

    [Fact]
    public void ThePlayerPrefabFollowsTheSkinInUse()
    {
        PlayerPrefs.SetInt("CurUsedPlayerId3", 3);
        GameHost.Boot(prefsFile);
        // Skin id 3 puts a skin3 model under the prefab's player child, while the root object
        // keeps the name player.
        Assert.NotNull(GameHost.Player.transform.Find("player").Find("skin3"));
        Assert.Equal("player", GameHost.Player.name);
    }

    [Fact]
    public void AKeyBoxIsLeftOutWhenThatLevelsKeyWasGot()
    {
        GameHost.Boot(prefsFile);
        Assert.NotNull(GameObject.Find("keybox"));
        // The list now includes 1, the entry that this level's key is saved under in the play
        // tests, so the next boot builds the level without its key box.
        PlayerPrefs.SetString("LevelAlreadyGotKeyList3", "2;1;");
        GameHost.Boot(prefsFile);
        Assert.Null(GameObject.Find("keybox"));
        Assert.NotNull(GameObject.Find("dot_5_3"));                       // the dot in its cell stays
    }
}
