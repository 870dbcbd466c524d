// The start: scene 0 as the editor would hold it (the game's scene objects with blank placeholders for their references).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

public static class Scene0
{
    public static void Build()
    {
        var cam = Obj("Main Camera", "MainCamera");
        cam.AddComponent<Camera>().orthographicSize = 11f;
        cam.transform.position = new Vector3(0, 20, -10);
        Add<CameraFollow>(cam);
        Add<Data_Game>(Obj("Data_Game"));
        Add<LevelControl>(Obj("LevelControl"));
        Add<LevelCreator>(Obj("LevelCreator"));
        Add<AudioManager>(Obj("AudioManager"));
        Add<VideoADHelper>(Obj("VideoADHelper"));
        var bk = Obj("GradientBKImage", "GradientBKImage");
        bk.AddComponent<Image>();
        Add<UIGradient>(bk);

        // The objects the scripts find by name.
        Obj("fake_CoinIcon"); Obj("fake_KeysPanel"); Obj("IngamePage");
        foreach (var n in new[] { "RoadDotStarBar", "Coin_Image", "CoinBar" }) Obj(n).AddComponent<Image>();

        var hud = Add<UI_HUD>(Obj("HUD"));
        Add<UI_StartPage>(Obj("HOME"));
        Add<UI_InGamePage>(Obj("IN_GAME"));
        var next = Add<UI_NextLevelPage>(Obj("LEVEL_COMPLETED"));
        Add<UI_RestartPage>(Obj("LEVEL_FAILED"));
        var shop = Add<UI_NewShopPage>(Obj("SHOP"));
        var itemPrefab = GameHost.Get<Button>(shop, "itemPrefab").gameObject;
        Kids(itemPrefab, "SkinImage");
        foreach (var mark in Kids(itemPrefab, "MaskImage", "CurUsingMarkImage", "LockedMarkImage")) mark.SetActive(false);   // a prefab holds them hidden
        Kids(GameHost.Get<Button>(shop, "lockButton").gameObject, "EnableImage", "DisableImage", "CoinText");
        var chest = Add<UI_TreasureChestPage>(Obj("CHEST_BOX"));
        GameHost.Get<GameObject>(chest, "page").AddComponent<UI_FadeInFadeOut>();
        foreach (var b in GameHost.Get<Button[]>(chest, "cellButtons"))
        {
            var cell = new GameObject("Cell");                      // a cell holds its button and the coin count under it
            b.transform.SetParent(cell.transform, false);
            Kids(cell, "CoinText");
            Kids(Kids(b.gameObject, "Anims")[0], "Coin0", "Coin1", "Coin2");
        }
        var hero = Add<UI_HeroUnlockPage>(Obj("SKIN_UNLOCK"));
        GameHost.Get<GameObject>(hero, "page").AddComponent<UI_FadeInFadeOut>();
        var select = Add<UI_SelectLevelPage>(Obj("SELECT_LEVEL"));
        var item = Engine.AddSceneComponent<ChapterItem>(new GameObject("ChapterItem"));
        Adopt(item);                                                  // its parts travel with each copy
        item.gameObject.SetActive(false);
        GameHost.Set(select, "chapterItemPrefab", item);
        // Panels the scene keeps hidden until their scripts show them.
        foreach (var (c, f) in new (Component, string)[] { (hud, "OptionsPanel"), (next, "NextLevelPage"), (chest, "page"), (hero, "page") })
            GameHost.Get<GameObject>(c, f).SetActive(false);
    }

    static GameObject Obj(string name, string tag = null)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        return g;
    }

    // AddSceneComponent, then gives each placeholder Button the Image a button carries.
    static T Add<T>(GameObject g) where T : Component
    {
        var c = Engine.AddSceneComponent<T>(g);
        foreach (var v in Refs(c))
            if (v is Button b && b.GetComponent<Image>() == null) b.gameObject.AddComponent<Image>();
        return c;
    }

    // Children with an Image (a Text for names ending in Text).
    static List<GameObject> Kids(GameObject parent, params string[] names)
    {
        var list = new List<GameObject>();
        foreach (var n in names)
        {
            var k = new GameObject(n);
            k.transform.SetParent(parent.transform, false);
            if (n.EndsWith("Text")) k.AddComponent<Text>(); else k.AddComponent<Image>();
            list.Add(k);
        }
        return list;
    }

    // Makes the component's placeholder objects its children, so Instantiate copies them with it.
    static void Adopt(Component c)
    {
        foreach (var v in Refs(c))
        {
            var g = v as GameObject ?? (v as Component)?.gameObject;
            if (g != null && g != c.gameObject) g.transform.SetParent(c.transform, false);
        }
    }

    // The engine objects the component's own fields point at (arrays flattened).
    static IEnumerable<Object> Refs(Component c)
    {
        for (var t = c.GetType(); t != null && t.Assembly == typeof(Data_Game).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var v = f.GetValue(c);
                if (v is Object o) yield return o;
                else if (v is IList l && !(v is string)) foreach (var e in l) if (e is Object eo) yield return eo;
            }
    }
}
