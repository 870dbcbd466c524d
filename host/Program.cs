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
        Engine.Step(5f);
        var lc = LevelControl.instance; var dg = Data_Game.instance;
        if (GameHost.Player != null && GameHost.Player.IsReachToEndPoint())
            GameHost.Print("level completed: " + lc.curLevelRoadDots + "/" + lc.curLevelTotalRoadDots + " road dots, " + lc.curLevelCoins
                + " coins; saved: next level " + dg.GetCurDisplayLevel() + ", coins " + dg.Coins + ", road dots " + dg.RoadDots
                + "; level-complete page " + (GameHost.PageShown("NextLevelPage") ? "shown" : "not shown"));
        else
            GameHost.Print("level not completed: " + lc.curLevelRoadDots + "/" + lc.curLevelTotalRoadDots + " road dots");
        Engine.ApplicationQuit();
    }
}

public static class GameHost
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Print(string line) => Console.WriteLine("[host] " + line);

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

    // A fresh start of the program: the game's singletons are unset, as in a new process.
    public static void ForgetSingletons()
    {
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

    // The scene object (made by scene 0's builder) that carries a T, e.g. Page<UI_NextLevelPage>().
    public static T Page<T>() where T : Component => Scene0.Objects.Select(g => g != null ? g.GetComponent<T>() : null).FirstOrDefault(c => c != null);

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
