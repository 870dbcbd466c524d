using UnityEngine;
using UnityStub;
using Xunit;

// The special platforms and blocks of the hazard level (Resources/LevelData/3.bytes).
public class PlatformTests : GameTest
{
    [Fact]
    public void Route_ExplosionBlockTeleportAndTrampolines_ReachTheEnd()
    {
        var pc = Level3.Start(prefsFile);
        var block = GameObject.Find("ExplosionBlock_1").GetComponent<ExplosionBlockControl>();
        Level3.Swipes("left");                                   // over the big coin and the explosion block at (6, 10)
        Assert.Equal(new Vector3(4, 0.5f, 10), pc.transform.position);
        Assert.Equal(LevelControl.instance.curLevelRoadDots + PowerXControl.PROGRESS_TYPE.OPEN_BOX, LevelControl.instance.curLevelPowerPoint);
        Engine.Step(2.5f);                                       // the flying coins land
        Assert.Equal(1 + GameHost.Get<int>(block, "coinsCnt"), LevelControl.instance.curLevelCoins);   // the big coin's and the block's roll, once
        Assert.Null(GameObject.Find("ExplosionBlock_1"));        // its parts go after partsDuration
        GameHost.Swipe("up");                                    // into the teleport at (4, 14)
        Assert.True(Level3.Until(() => pc.transform.position.x == 16, 1));
        Assert.InRange(pc.transform.position.z, 6, 7);           // out at (16, 6), still going up
        Assert.Equal(Vector3.forward, pc.GetCurMovingDirection(out _));
        Assert.True(Level3.Until(() => pc.transform.position.x > 16, 1));   // trampoline (16, 12) throws it to (19, 12)
        Assert.Equal(12, pc.transform.position.z);
        Assert.True(Level3.Until(pc.IsReachToEndPoint, 2));     // the last one sends it on to the end at (19, 9)
        Assert.Equal(new Vector3(19, 0.5f, 9), pc.transform.position);
        Assert.False(pc.IsDead());
    }

    [Fact]
    public void MagicBox_TurnsSolidAfterThePlayerPasses_ThenStopsIt()
    {
        var pc = Level3.Start(prefsFile);
        var box = Level3.Place("traps/MagicBox", 9, 10).GetComponent<BoxCollider>();
        Level3.Swipes("left");                                   // through it while it is unreal
        Assert.Equal(new Vector3(4, 0.5f, 10), pc.transform.position);
        Engine.Step(0.8f);
        Assert.False(box.isTrigger);
        Level3.Swipes("right");
        Assert.InRange(pc.transform.position.x, 7.5f, 8.6f);     // stopped at the box, not at the wall beyond
        Assert.False(pc.IsDead());
        Engine.Step(2.5f);
        Assert.True(box.isTrigger);                              // unreal again after its duration
    }

    [Fact]
    public void SimplePlatform_TurnsAQuarterThenStays_CarryingThePlayer()
    {
        var pc = Level3.Start(prefsFile);
        var sp = GameObject.Find("SimplePlatform_1").transform;
        Level3.Swipes("up");                                     // stops beside it at (10, 16)
        Assert.Equal(new Vector3(10, 0.5f, 16), pc.transform.position);
        Assert.True(Level3.Until(() => pc.transform.parent == sp, 3));      // it turns into the player and takes it
        Assert.True(Level3.Until(() => !sp.GetComponent<SimplePlatformControl>().IsMoving(), 0.2f));
        var pos = pc.transform.position;
        Assert.Equal(2, Vector3.Distance(new Vector3(10, 0.5f, 18), pos), 3);   // carried round its centre (10, 18)
        Assert.InRange(pos.x, 8f, 8.1f);                         // through the 75° left of the quarter turn it took it at
        Engine.Step(1.9f);
        Assert.Equal(pos, pc.transform.position);                // stays stayTime (2 s)

        var other = Level3.Place("enemies/SimplePlatform", 20, 20); // a platform whose data turns it the other way
        other.GetComponent<SimplePlatformData>().rotationDirection = 1;
        Engine.Step(0.2f);
        Assert.Equal(270f, other.transform.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void MultiFunctionPlatform_TakesThePlayer_TurnsAndFiresItsCannon()
    {
        var pc = Level3.Start(prefsFile);
        var mf = GameObject.Find("MultiFunctionPlatform_1").transform;
        var cannon = mf.GetComponentInChildren<CannonControl>();
        var attack = GameHost.Get<GameObject>(GameObject.Find("FloorThorn_1").GetComponent<FloorThornControl>(), "attackThorn");
        Assert.True(Level3.Until(() => !attack.activeSelf, 4));
        Level3.Swipes("down,right");                             // to (10, 4), then onto the platform's left edge
        Assert.Same(mf, pc.transform.parent);
        var edge = pc.transform.position;
        Assert.True(Vector3.Distance(new Vector3(13, 0.5f, 4), edge) < 0.01f);
        int dir = cannon.fireDirection;
        Assert.True(Level3.Until(() => pc.transform.position != edge, 3));
        Assert.True(Level3.Until(() => cannon.fireDirection != dir, 0.2f));  // a quarter turn turns the cannon too
        Engine.Step(0.1f);
        Assert.True(Vector3.Distance(new Vector3(14, 0.5f, 5), pc.transform.position) < 0.01f);
        Assert.Equal((dir + 1) % 4, cannon.fireDirection);
    }

    [Fact]
    public void Elevator_ShuttlesOnItsSchedule()
    {
        Level3.Start(prefsFile);
        var el = GameObject.Find("Elevator_1").transform;        // between (7, 4) and (8, 4), speed 3, stays 1 s
        Assert.True(Level3.Until(() => el.position.x == 7, 3));
        Engine.Step(0.95f);
        Assert.Equal(7, el.position.x);
        Assert.True(Level3.Until(() => el.position.x == 8, 0.45f));
        Engine.Step(0.95f);
        Assert.Equal(8, el.position.x);
        Assert.True(Level3.Until(() => el.position.x == 7, 0.45f));
    }
}
