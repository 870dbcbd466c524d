// The start: the prefabs the shipped level files name, as plain GameObjects with the tag, layer, collider and game components
// a prefab of that name carries.
using System;
using System.Reflection;
using UnityEngine;
using UnityStub;

public static class Prefabs
{
    /// <summary>
    /// Layer indices handed to Make; every other prefab uses layer 0, the default layer.
    /// </summary>
    const int Wall = 9, EndPoint = 11, Platform = 21;
    /// <summary>
    /// Rigidbody choices for Make: None adds no body, Kinematic adds a kinematic one, Solid adds a
    /// non-kinematic one with all motion frozen.
    /// </summary>
    const int None = 0, Kinematic = 1, Solid = 2;       // Rigidbody kinds
    /// <summary>
    /// Cell is the usual one-cell collider, 0.1 narrower than a whole cell on x and z.
    /// </summary>
    static readonly Vector3 Cell = new Vector3(0.9f, 1, 0.9f), One = Vector3.one;

    public static void Register()
    {
        // Registers players/player1 through players/player5, each built by Player with a skin
        // child numbered to match.
        for (int id = 1; id <= 5; id++) Reg("players/player" + id, Player("player" + id));
        Reg("basic/floor", Make("floor", "Floor", 0, null, false, None, typeof(Renderer)));
        Reg("basic/wall", Make("wall", "Wall", Wall, One, false, None, typeof(Renderer)));
        Reg("basic/final", Make("final", "EndPoint", EndPoint, new Vector3(0.8f, 1, 0.8f), true, None, typeof(EndPointControl)));
        Reg("basic/RoadDot", Make("RoadDot", "RoadDot", 0, new Vector3(0.4f, 0.4f, 0.4f), true, None, typeof(Renderer), typeof(RoadDotControl)));
        // The coin is a separate unregistered asset held only through BigCoin's coinPrefab field.
        Reg("basic/BigCoin", Fill(Make("BigCoin", "BigCoin", 0, Cell, false, None, typeof(BigCoinControl)), "coinPrefab", Coin()));
        var tp = Make("teleport2", "Teleport", 0, Cell, false, None, typeof(TeleportData), typeof(TeleportControl));
        Child(tp, "start_fx", typeof(ParticleSystem)); Child(tp, "end_fx", typeof(ParticleSystem));
        Reg("basic/teleport2", tp);
        // Each tuple holds the direction, the numeric suffix of the registered path and the
        // collider size: up and down are thin on z, left and right are thin on x.
        foreach (var (dir, id, box) in new[] { ("up", 12, new Vector3(0.8f, 0.8f, 0.4f)), ("down", 10, new Vector3(0.8f, 0.8f, 0.4f)),
                                                ("left", 11, new Vector3(0.4f, 0.8f, 0.8f)), ("right", 13, new Vector3(0.4f, 0.8f, 0.8f)) })
            Reg("basic/wall_thorn_" + dir + "_" + id, Make("wall_thorn_" + dir, "Thorn", 0, box, true, None, typeof(FixedThornControl)));

        Reg("enemies/thornBall2", Make("thornBall2", "ThornBall", 0, Cell, true, None, typeof(ThornBallData)));
        var um = Make("Umbrella", "UmbrellaWall", 0, null, false, None, typeof(UmbrellaData), typeof(UmbrellaControl));
        // The weapon child gets its collider after Child returns, and that collider is made a
        // trigger.
        Child(um, "weapon", typeof(UmbrellaWeaponControl)).AddComponent<BoxCollider>().isTrigger = true;
        Reg("enemies/Umbrella", um);
        foreach (var (dir, id) in new[] { ("down", 19), ("left", 20), ("up", 21), ("right", 22) })
        {
            var th = Make("dynamic_wall_thorn_" + dir, "Thorn", 0, Cell, false, None, typeof(ThornData), typeof(ThornControl));
            var tc = th.GetComponent<ThornControl>();
            // Wired directly rather than through Fill: data points at the root's own ThornData,
            // and go points at an empty child named "thorn".
            tc.data = th.GetComponent<ThornData>(); tc.go = Child(th, "thorn");
            Reg("traps/dynamic_wall_thorn_" + dir + "_" + id, th);
        }
        var ex = Make("Explosion_block", "ExplosionBlock", 0, Cell, false, Kinematic, typeof(ExplosionBlockData), typeof(ExplosionBlockControl));
        var ec = ex.GetComponent<ExplosionBlockControl>();
        ec.data = ex.GetComponent<ExplosionBlockData>(); ec.coinPrefab = Coin();
        Child(ex, "explosion", typeof(ParticleSystem));
        // Two kinematic pieces, part0 and part1, sit under the block; KeyBox gets the same pair.
        for (int i = 0; i < 2; i++) Child(ex, "part" + i, typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
        Reg("traps/Explosion_block", ex);
        // One bullet asset is shared by all four cannons. It needs its own Blanks call because it
        // is never passed to Reg, and the Blanks call on each cannon walks only that cannon's
        // hierarchy.
        var bullet = Make("CannonBullet", "Untagged", 0, new Vector3(0.3f, 0.3f, 0.3f), true, Kinematic, typeof(CannonBulletControl)); Blanks(bullet);
        // The fire direction is stored as the int value of the bullet's DIRECTION enum.
        foreach (var (dir, fire) in new[] { ("down", (int)CannonBulletControl.DIRECTION.DOWN), ("left", (int)CannonBulletControl.DIRECTION.LEFT), ("up", (int)CannonBulletControl.DIRECTION.UP), ("right", (int)CannonBulletControl.DIRECTION.RIGHT) })
        {
            var cn = Make("Cannon_" + dir, "CannonTower", Wall, One, false, None, typeof(CannonData), typeof(CannonControl), typeof(Animator));
            var cc = cn.GetComponent<CannonControl>();
            cc.bulletPrefab = bullet; cc.fireDirection = fire; cc.fireMode = 0;
            Reg("enemies/Cannon_" + dir, cn);
        }
        var dog = Make("FollowingDog", "FollowingDog", 0, new Vector3(0.8f, 0.8f, 0.8f), true, Kinematic, typeof(FollowingDogControl));
        var house = Make("FollowingDogBox", "FollowingDogHouse", 0, Cell, true, None, typeof(FollowingDogData), typeof(FollowingDogBoxControl));
        house.GetComponent<FollowingDogBoxControl>().dogPrefab = dog;
        Reg("enemies/FollowingDogBox", house);
        Reg("enemies/MultiFunctionPlatform", Platform3("MultiFunctionPlatform", typeof(MultiFunctionPlatformData), typeof(MultiFunctionPlatformControl)));
        Reg("enemies/SimplePlatform", Platform3("SimplePlatform", typeof(SimplePlatformData), typeof(SimplePlatformControl)));
        Reg("enemies/Elevator", Make("Elevator", "Elevator", Platform, One, false, None, typeof(Renderer), typeof(ElevatorData), typeof(ElevatorControl)));
        var ft = Make("FloorThorn", "FloorThorn", 0, null, false, None, typeof(FloorThornData), typeof(FloorThornControl));
        var attack = Child(ft, "attack", typeof(BoxCollider), typeof(FloorThornAttackPartControl));
        attack.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.3f, 0.9f);
        attack.GetComponent<BoxCollider>().center = new Vector3(0, -0.3f, 0);
        Reg("enemies/FloorThorn", Fill(ft, "attackThorn", attack));
        // The dragon, like the bullet, is reached only through a field, so it is blanked here
        // itself.
        var dragon = Make("Dragon", "Untagged", 0, new Vector3(0.8f, 0.8f, 0.8f), true, Kinematic, typeof(DragonControl)); Blanks(dragon);
        Reg("enemies/DragonHouse", Fill(Make("DragonHouse", "DragonHouse", Wall, One, false, None, typeof(DragonData), typeof(DragonHouseControl)), "dragonPrefab", dragon));
        var mb = Make("MagicBox", "MagicBox", 0, Cell, false, None, typeof(MagicBoxData), typeof(MagicBoxControl));
        // The inner Fill sets unrealFX and the outer one sets realBox, each to a child made just
        // before.
        Reg("traps/MagicBox", Fill(Fill(mb, "unrealFX", Child(mb, "unrealFX")), "realBox", Child(mb, "realBox")));
        foreach (var corner in new[] { "RT", "LT", "LB", "RB" })
            Reg("traps/tramp_" + corner, Make("tramp_" + corner, "Trampoline", 0, Cell, true, None, typeof(TrampolineData), typeof(TrampolineControl), typeof(Animator)));
        var key = Make("Key", "Untagged", 0, null, false, None, typeof(KeyControl));
        var kb = Make("KeyBox", "KeyBox", 0, Cell, false, Kinematic, typeof(KeyBoxControl));
        for (int i = 0; i < 2; i++) Child(kb, "part" + i, typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
        Reg("traps/KeyBox", Fill(kb, "keyPrefab", key));
    }

    /// <summary>
    /// Blanks must run after all wiring, since it fills only fields that are still null.
    /// </summary>
    static void Reg(string path, GameObject prefab) { Blanks(prefab); Engine.RegisterPrefab("Prefabs/" + path, prefab); }

    static GameObject Player(string name)
    {
        var p = Make(name, "Player", 0, new Vector3(0.9f, 1, 0.9f), false, Solid, typeof(PlayerControl), typeof(TrampolineHelper));
        // Substring(6) drops the "player" prefix, so "player3" gets a "skin3" model under the
        // animated "player" child.
        Child(Child(p, "player", typeof(Animator)), "skin" + name.Substring(6));   // the skin's model
        var small = Child(p, "PlayerSmallCollider", typeof(BoxCollider), typeof(PlayerSmallColliderControl));
        small.tag = "PlayerSmallCollider";
        small.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        small.GetComponent<BoxCollider>().isTrigger = true;
        // Each effect child is tagged with its own name.
        foreach (var fx in new[] { "MovingFX", "TouchFX", "DeadFX", "CompletedFX", "CompletedFX2", "InvincibleFX" })
            Child(p, fx, typeof(ParticleSystem)).tag = fx;
        return p;
    }

    static GameObject Platform3(string name, params Type[] comps)
    {
        // Platforms cover 3 by 3 cells on the Platform layer, and both the root and its model
        // carry the prefab's name as tag.
        var g = Make(name, name, Platform, new Vector3(3, 1, 3), false, None, comps);
        var r = Child(g, "model", typeof(Renderer));
        r.tag = name;
        // The model gets two materials from Resources under Materials/model0 and Materials/model1.
        r.GetComponent<Renderer>().sharedMaterials = new[] { Resources.Load<Material>("Materials/model0"), Resources.Load<Material>("Materials/model1") };
        return g;
    }

    static GameObject Coin() => Make("Coin", "Untagged", 0, null, false, None, typeof(CoinControl));

    // A prefab root: an asset object (no messages until instantiated) with tag, layer, box collider, rigidbody and components.
    static GameObject Make(string name, string tag, int layer, Vector3? box, bool trigger, int body, params Type[] comps)
    {
        var g = Engine.NewPrefab(name);
        g.tag = tag; g.layer = layer;
        // A null box means no collider, as for the floor, the Umbrella, FloorThorn, the coin and
        // the key.
        if (box != null) { var b = g.AddComponent<BoxCollider>(); b.size = box.Value; b.isTrigger = trigger; }
        if (body != None)
        {
            var rb = g.AddComponent<Rigidbody>();
            // Gravity is off for both body kinds.
            rb.useGravity = false; rb.isKinematic = body == Kinematic;
            if (body == Solid) rb.constraints = RigidbodyConstraints.FreezeAll;
        }
        // Components are added in the given order, after the collider and body, so their own code
        // finds those two on the object.
        foreach (var t in comps) AddComponent(g, t);
        return g;
    }

    static GameObject Child(GameObject parent, string name, params Type[] comps)
    {
        var c = Engine.NewPrefab(name);
        // With worldPositionStays false, the child keeps its local transform relative to the
        // parent.
        c.transform.SetParent(parent.transform, false);
        foreach (var t in comps) AddComponent(c, t);
        return c;
    }

    /// <summary>
    /// Type.EmptyTypes selects the parameterless generic AddComponent&lt;T&gt;() overload.
    /// </summary>
    static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);
    /// <summary>
    /// The method is closed over each type on every call, so any Component type given at run time
    /// can be added.
    /// </summary>
    static void AddComponent(GameObject g, Type t) => addComponent.MakeGenericMethod(t).Invoke(g, null);

    // Sets a [SerializeField] GameObject field of the first game component that has it.
    static GameObject Fill(GameObject prefab, string field, GameObject value)
    {
        // The search includes inactive objects, but the check below keeps only components on the
        // root itself.
        foreach (var mb in prefab.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (mb.gameObject != prefab) continue;
            // The first matching component in GetComponentsInChildren order whose type has the
            // field gets the value, and later ones are left alone.
            var f = mb.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(mb, value); return prefab; }
        }
        // A field name that no root component has fails at registration rather than later in play.
        throw new MissingFieldException(prefab.name, field);
    }

    // Unset GameObject references of the prefab's components (effects and the like) get a blank asset object.
    static void Blanks(GameObject prefab)
    {
        // Walks each component's type and its base types while they belong to the game's assembly,
        // reading declared fields level by level so each is seen once. A field qualifies when it
        // is a GameObject and is either public without HideInInspector or marked SerializeField,
        // the fields Unity serializes. Each such field that is still null gets a new asset named
        // after the field.
        foreach (var mb in prefab.GetComponentsInChildren<MonoBehaviour>(true))
            for (var t = mb.GetType(); t != null && t.Assembly == typeof(Data_Game).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(GameObject) && (f.IsPublic && !f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(SerializeField))) && f.GetValue(mb) as GameObject == null)
                        f.SetValue(mb, Engine.NewPrefab(f.Name));
    }
}
