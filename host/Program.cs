// The start: does Unity's part for the game (scene 0, prefabs, frames, touches) and no more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;

public static class Program
{
    public static void Main(string[] args)
    {
        GameHost.Boot();
        GameHost.Print("level " + Data_Game.instance.GetCurDisplayLevel() + " built (file LevelData/" + Data_Game.instance.GetNextLevelName()
            + "): " + LevelControl.instance.curLevelTotalRoadDots + " road dots, player at " + GameHost.Cell());
        GameHost.StartLevel();
        GameHost.Print("level started");
        foreach (var arg in args)
        {
            var pc = GameHost.Player;
            if (pc == null || !pc.gameStarted) { GameHost.Print("swipe " + arg + " ignored: the level is not in play"); continue; }
            GameHost.Swipe(arg);
            GameHost.WaitStill();
            GameHost.Print("swipe " + arg + " -> player at " + GameHost.Cell() + ", road dots " + LevelControl.instance.curLevelRoadDots
                + "/" + LevelControl.instance.curLevelTotalRoadDots + ", coins " + LevelControl.instance.curLevelCoins
                + ", stars " + LevelControl.instance.curRoadDotStarGrade);
        }
        // 5 s more, printing a death, the level-failed page and its restart as they come.
        bool dead = false, failed = false; var creator = LevelCreator.instance;
        for (int i = 0; i < 300; i++)
        {
            if (!dead && GameHost.Player != null && GameHost.Player.IsDead()) { dead = true; GameHost.Print("player killed at " + GameHost.Cell()); }
            var rp = UI_RestartPage.instance;
            if (!failed && rp != null && GameHost.Get<GameObject>(rp, "RestartPage").activeSelf)
            { failed = true; GameHost.Print("level-failed page shown, restart in " + GameHost.Get<Text>(rp, "countDownText").text + " s"); }
            if (LevelCreator.instance != creator) { creator = LevelCreator.instance; GameHost.Print("scene 0 reloaded: level " + Data_Game.instance.GetCurDisplayLevel() + " again"); }
            Engine.Frame();
        }
        var lc = LevelControl.instance; var dg = Data_Game.instance;
        if (GameHost.Player != null && GameHost.Player.IsReachToEndPoint())
            GameHost.Print("level completed: " + lc.curLevelRoadDots + "/" + lc.curLevelTotalRoadDots + " road dots, " + lc.curLevelCoins
                + " coins; saved: next level " + dg.GetCurDisplayLevel() + ", coins " + dg.Coins + ", road dots " + dg.RoadDots
                + "; level-complete page " + (GameHost.PageShown("NextLevelPage") ? "shown" : "not shown"));
        else
            GameHost.Print("level not completed: " + lc.curLevelRoadDots + "/" + lc.curLevelTotalRoadDots + " road dots");
        // The level-complete page goes on with its collect button (get-it when a dot skin is complete) to the level select page.
        var next = UI_NextLevelPage.instance;
        if (next != null && GameHost.PageShown("NextLevelPage"))
        {
            string button = null;
            for (int i = 0; i < 300 && button == null; i++, Engine.Frame())       // its buttons come after its animations
                button = new[] { "collectButton", "getItButton" }.FirstOrDefault(b => GameHost.Get<Button>(next, b).gameObject.activeSelf);
            Engine.Step(0.5f);
            if (button != null) GameHost.Press(GameHost.Get<Button>(next, button));
            if (GameHost.Get<int>(next, "curRoadDotCollectSkinId") == 0)    // normal mode: the level's coins and the open-chest button
                GameHost.Print("level-complete page: " + GameHost.Get<Text>(next, "curCoinsText").text + " coins, open-chest button "
                    + (GameHost.Get<Button>(next, "openBoxButton").gameObject.activeSelf ? "shown" : "not shown"));
            else
                GameHost.Print("level-complete page: dot skin " + GameHost.Get<Text>(next, "progressText").text + ", "
                    + GameHost.Get<Text>(next, "rdCollectionPanelCurAddCoinsText").text + " coins, " + (button ?? "no button") + " pressed");
            Engine.Step(2f);
            GameHost.Print("coins " + dg.Coins + "; level-complete page " + (GameHost.PageShown("NextLevelPage") ? "shown" : "hidden")
                + ", level select page " + (GameHost.PageShown("SelectLevelPage") ? "shown" : "not shown"));
        }
        Engine.ApplicationQuit();
        for (int i = 0; i < 60; i++) { Engine.Frame(); System.Threading.Thread.Sleep(16); }   // a second more: the game's quit batch goes out
    }
}

public static class GameHost
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Print(string line) => Console.WriteLine("[host] " + line);
    // A tap on a button (its listeners run when it is active and interactable).
    public static bool Press(Button b) => (bool)typeof(Button).GetMethod("Press", Any).Invoke(b, null);

    // Fresh engine, prefabs, scene 0, the game's start methods; returns when the level is built and the home page waits for the slide.
    public static void Boot(string prefsFile = null, int seed = 0)
    {
        ForgetSingletons();
        Engine.Reset(prefsFile, seed);
        Prefabs.Register();
        Engine.RegisterScene0(Scene0.Build);
        Engine.LoadScene0();
        Engine.RunRuntimeInitializeMethods(typeof(Data_Game).Assembly);
        WaitBuilt();
    }

    // A fresh start of the program: the game's singletons are unset and its first-load flag set, as in a new process.
    public static void ForgetSingletons()
    {
        GlobalUnloadData.firstLoadScene = true;
        foreach (var t in typeof(Data_Game).Assembly.GetTypes())
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.Name == "instance" || f.Name == "_instance") && !f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition)
                    f.SetValue(null, null);
    }

    // Steps until LevelCreator has built the level and the home page accepts the slide.
    public static bool WaitBuilt(float maxSeconds = 5)
    {
        for (float t = 0; t < maxSeconds; t += 1f / 60)
        {
            Engine.Frame();
            if (LevelCreator.instance != null && Get<int>(LevelCreator.instance, "curPhase") == 4 && UI_StartPage.instance != null
                && Get<bool>(UI_StartPage.instance, "acceptSlider")) return true;
        }
        return false;
    }

    public static Touch TouchFor(string dir)
    {
        Vector2 d;
        switch (dir)
        {
            case "left": d = new Vector2(-100, 0); break;
            case "right": d = new Vector2(100, 0); break;
            case "up": d = new Vector2(0, 100); break;
            case "down": d = new Vector2(0, -100); break;
            default: throw new ArgumentException("swipe must be left, right, up or down: " + dir);
        }
        return new Touch { phase = TouchPhase.Moved, deltaPosition = d };
    }

    // The home page's slide: held until the player accepts input.
    public static bool StartLevel(string dir = "up")
    {
        var touch = TouchFor(dir);
        for (int i = 0; i < 30; i++)
        {
            Engine.SetTouches(touch);
            Engine.Frame();
            if (Player != null && Player.gameStarted) { Engine.Step(0.2f); return true; }
        }
        return false;
    }

    // A finger's swipe, held frame by frame until the player starts moving (or 0.3 s pass: a blocked swipe).
    public static bool Swipe(string dir)
    {
        var touch = TouchFor(dir);
        var pc = Player;
        var from = pc != null ? pc.transform.position : Vector3.zero;
        for (int i = 0; i < 18; i++)
        {
            Engine.SetTouches(touch);
            Engine.Frame();
            pc = Player;
            if (pc == null || pc.GetCurMovingDirection(out _) != Vector3.zero || pc.transform.position != from) return true;
        }
        return false;
    }

    // Steps until the player stands still (not moving, same place over a frame); false if it still moves after maxSeconds.
    public static bool WaitStill(float maxSeconds = 10)
    {
        for (float t = 0; t < maxSeconds; t += 1f / 60)
        {
            var pc = Player;
            if (pc == null || !pc.gameObject.activeInHierarchy()) return true;
            var p = pc.transform.position;
            Engine.Frame();
            if (pc == null || pc.GetCurMovingDirection(out _) == Vector3.zero && pc.transform.position == p) { Engine.Step(0.12f); return true; }
        }
        return false;
    }

    public static PlayerControl Player => PlayerControl.instance;

    // The player's cell as "(x, z)".
    public static string Cell()
    {
        var pc = Player;
        if (pc == null) return "(none)";
        var p = pc.transform.position;
        return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.z) + ")";
    }

    // Whether a scene object of that name exists and is active.
    public static bool PageShown(string name)
    {
        var g = GameObject.Find(name);
        return g != null && g.activeSelf;
    }

    // Reads or writes a private field (scene references, private state) of a game object's component.
    public static T Get<T>(object o, string field)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
            if (f != null) { var v = f.GetValue(o); return v is Enum ? (T)(object)Convert.ToInt32(v) : (T)v; }
        }
        throw new MissingFieldException(o.GetType().Name, field);
    }
    public static void Set(object o, string field, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(o, value); return; }
        }
        throw new MissingFieldException(o.GetType().Name, field);
    }

    static bool activeInHierarchy(this GameObject g)
    {
        for (var t = g.transform; t != null; t = t.parent) if (!t.gameObject.activeSelf) return false;
        return true;
    }
}
