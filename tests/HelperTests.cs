/*
 * Exercises the shared helpers one group per test: timers and sequences, async proxies,
 * blackboards with stored values, enum state machines, string-keyed dictionaries, transform and
 * math utilities, physics-event components, number rollers, page dragging, gradients and small
 * render components. Each test builds its objects on fresh GameObjects, moves time forward with
 * Engine.Step or Engine.Frame, and asserts on component state or on callbacks gathered into local
 * counters and logs. The storage test restarts the engine on the inherited prefsFile to show that
 * saved values outlive a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BELLERIA.Graphics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// The helpers src/ offers other code, each through its own code on the stand-in engine.
public class HelperTests : GameTest
{
    /// <summary>
    /// Serves as the enum key for the state machine and the dictionary tests; Dead is given no
    /// state, so switching to it shows what happens on a missing state.
    /// </summary>
    public enum St { Idle, Run, Dead }

    // ---- Timer ----

    [Fact]
    public void Timer_timeout_fires_once_and_interval_repeats_until_cleared()
    {
        int outs = 0, ticks = 0;
        // Timeout due at 0.5 s and interval every 0.3 s; both ids come back from the same Timer so
        // either Clear call can take them.
        int t = Timer.SetTimeOut(() => outs++, 0.5f);
        int iv = Timer.SetInterval(() => ticks++, 0.3f);
        Assert.True(Timer.ContainsTimer(t));
        // At 0.4 s the interval has fired once, at 0.3, and the timeout is still pending.
        Engine.Step(0.4f);
        Assert.Equal((0, 1), (outs, ticks));
        // Now at 1.1 s: the timeout fired at 0.5 and the interval at 0.6 and 0.9, giving three
        // ticks in all.
        Engine.Step(0.7f);
        Assert.Equal((1, 3), (outs, ticks));
        // A fired timeout is removed from the timer table by itself, with no Clear call.
        Assert.False(Timer.ContainsTimer(t));
        Timer.ClearInterval(iv);
        Engine.Step(1f);
        Assert.Equal((1, 3), (outs, ticks));
    }

    [Fact]
    public void Timer_update_runs_each_frame_and_fixed_update_each_physics_step_until_cleared()
    {
        int frames = 0, steps = 0;
        int u = Timer.SetUpdate(() => frames++);
        int f = Timer.SetFixUpdate(() => steps++);
        // One simulated second holds 60 frames and 50 physics steps, so each counter counts calls
        // of its own loop.
        Engine.Step(1f);
        Assert.Equal(60, frames);
        Assert.Equal(50, steps);
        // ClearTimer takes update and fixed-update ids alike; the half second after it must not
        // move either count.
        Timer.ClearTimer(u);
        Timer.ClearTimer(f);
        Engine.Step(0.5f);
        Assert.Equal((60, 50), (frames, steps));
    }

    [Fact]
    public void A_timeout_cleared_before_it_fires_never_fires()
    {
        int fired = 0;
        int t = Timer.SetTimeOut(() => fired++, 0.2f);
        Timer.ClearTimeOut(t);
        // Clearing the same id twice and clearing -1 must both be ignored quietly.
        Timer.ClearTimeOut(t);
        Timer.ClearTimeOut(-1);
        // A zero delay still waits for the next step, so nothing has fired before Engine.Step;
        // only this 10 arrives and the cleared timeout adds nothing.
        Timer.SetTimeOut(() => fired += 10, 0f);
        Assert.Equal(0, fired);
        Engine.Step(1f);
        Assert.Equal(10, fired);
    }

    [Fact]
    public void Sequence_runs_the_first_entry_at_once_and_waits_each_entrys_delay_before_the_next()
    {
        var log = new List<string>();
        // Each entry's delay is the wait after it runs: a runs at once, b 1 s later, c 2 s after
        // b, so at 1 s and 3 s.
        var seq = new Timer.Sequence().Add(() => log.Add("a"), 1f).Add(() => log.Add("b"), 2f).Add(() => log.Add("c"));
        seq.Run();
        Assert.Equal("a", string.Join("", log));
        Engine.Step(0.9f);
        Assert.Equal("a", string.Join("", log));
        Engine.Step(0.2f);
        Assert.Equal("ab", string.Join("", log));
        // At 2.9 s c is still 0.1 s away; the next 0.3 s step crosses 3 s.
        Engine.Step(1.8f);
        Assert.Equal("ab", string.Join("", log));
        Engine.Step(0.3f);
        Assert.Equal("abc", string.Join("", log));

        // A second Run starts again from the first entry, which runs at once; Stop then cancels
        // the waits, so only one more a shows up over 4 s.
        seq.Run();
        seq.Stop();
        Engine.Step(4f);
        Assert.Equal("abca", string.Join("", log));
    }

    [Fact]
    public void BlockTimer_CheckAndReset_passes_once_per_duration_from_the_check()
    {
        var bt = new Timer.BlockTimer(2f);
        // Stepping 5 s before Start shows the duration is measured from Start, not from engine
        // time zero.
        Engine.Step(5f);
        bt.Start();
        Engine.Step(1.5f);
        Assert.False(bt.CheckAndReset());
        Engine.Step(0.8f);                       // 2.3 s after Start
        Assert.True(bt.CheckAndReset());
        // A passing check restarts the period, so a check made right after it fails.
        Assert.False(bt.CheckAndReset());
        // Measured from the check at 2.3 s, 1.9 s later is still short of 2 s; 0.2 s more gives
        // 2.1 s and a pass.
        Engine.Step(1.9f);                       // due 2 s after the check, not after Start + 4
        Assert.False(bt.hasPass);
        Engine.Step(0.2f);
        Assert.True(bt.CheckAndReset());

        // The random variant draws its duration between 1 and 3 s at Start and draws again on each
        // passing check; 3.1 s is past any draw.
        var rb = new Timer.RandomBlockTimer(1f, 3f);
        rb.Start();
        var first = rb.duration;
        Assert.InRange(first, 1f, 3f);
        Engine.Step(3.1f);
        Assert.True(rb.CheckAndReset());
        Assert.InRange(rb.duration, 1f, 3f);
        Assert.NotEqual(first, rb.duration);
    }

    // ---- AsyncProxy ----

    [Fact]
    public void AsyncProxies_drop_the_pending_call_they_are_given_a_new_one_for()
    {
        int done = 0;
        var tp = new TimerAsyncProxy { onCpl = () => done++ };
        // Setting Real a second time drops the 0.5 s timeout, so at 0.7 s nothing has fired and
        // only the 1 s one fires by 1.2 s.
        tp.Real = Timer.SetTimeOut(tp.OnCpl, 0.5f);
        tp.Real = Timer.SetTimeOut(tp.OnCpl, 1f);
        Engine.Step(0.7f);
        Assert.Equal(0, done);
        Engine.Step(0.5f);
        Assert.Equal(1, done);
        // After completing, the proxy sets Real back to -1, the timer proxy's empty value.
        Assert.Equal(-1, tp.Real);

        var tr = new GameObject("mover").transform;
        var wp = new TweenAsyncProxy { onCpl = () => done++ };
        // The 5-unit move is replaced by the 2-unit one; the end x of 2 and a single added
        // completion show the first tween never finished.
        wp.Real = tr.DOLocalMoveX(5f, 1f).OnComplete(wp.OnCpl);
        wp.Real = tr.DOLocalMoveX(2f, 0.5f).OnComplete(wp.OnCpl);
        Engine.Step(1.5f);
        Assert.Equal(2f, tr.localPosition.x, 3);
        Assert.Equal(2, done);
        // The tween proxy empties to null after completing.
        Assert.Null(wp.Real);
    }

    // ---- BlackBoard, BBCache, LocalStorage ----

    [Fact]
    public void BlackBoard_emits_new_and_old_value_once_per_change()
    {
        var bb = new BlackBoard();
        var log = new List<string>();
        Action<object, object> h = (n, o) => log.Add(o + ">" + n);
        Action<object, object> once = null;
        // A handler that takes itself off during the emit must not upset the handlers after it in
        // the same emit.
        once = (n, o) => { log.Add("once"); bb.Off("hp", once); };
        bb.On("hp", once);
        bb.On("hp", h);
        // Registering the same handler twice still yields one call per change.
        bb.On("hp", h);
        bb.Set("hp", 3);
        // Setting an equal value emits nothing, and the first set has no old value, so it logs as
        // ">3".
        bb.Set("hp", 3);
        bb.Set("hp", 5);
        bb.Off("hp", h);
        bb.Set("hp", 7);
        // Setting 7 after Off logs nothing, yet the value is still stored.
        Assert.Equal(new[] { "once", ">3", "3>5" }, log);
        Assert.Equal(7, bb.Get("hp"));

        // The cache writes its default into the blackboard when it is built, before any listener
        // exists.
        var gold = new BBCache<int>(bb, "gold", 10);
        Assert.Equal(10, bb.Get("gold"));
        // Listen(true, h) adds h; the repeated 12 adds no entry, so the log grows by exactly one
        // line.
        gold.Listen(true, h);
        gold.Value = 12;
        gold.Value = 12;
        Assert.Equal("10>12", log[3]);
        Assert.Equal(4, log.Count);
    }

    [Fact]
    public void LocalStorage_bound_values_survive_a_restart_of_the_engine()
    {
        var bb = new BlackBoard();
        // Each binding writes its value both to the blackboard and to stored prefs.
        new LocalStorageBBInt(bb, "lv", 1).Value = 4;
        new LocalStorageBBFloat(bb, "vol", 0.5f).Value = 0.25f;
        new LocalStorageBBBool(bb, "mute").Value = true;
        new LocalStorageBBString(bb, "who", "a").Value = "bob";

        // Restarting the engine on the same prefs file drops all live objects but keeps the stored
        // values.
        Engine.Reset(prefsFile);
        var bb2 = new BlackBoard();
        // Built again with default 1, the binding reads the stored 4 in place of the default and
        // also writes it into the new blackboard.
        var lv = new LocalStorageBBInt(bb2, "lv", 1);
        Assert.Equal(4, lv.Value);
        Assert.Equal(4, bb2.Get("lv"));
        Assert.Equal(0.25f, new LocalStorageBBFloat(bb2, "vol", 0.5f).Value);
        Assert.True(new LocalStorageBBBool(bb2, "mute").Value);
        Assert.Equal("bob", new LocalStorageBBString(bb2, "who", "a").Value);

        // Reset writes the binding's default back to storage; reading with default 9 returns the 1
        // stored there, not 9.
        lv.Reset();
        Assert.Equal(1, new LocalStorageInt("lv", 9).Get());
    }

    // ---- state machines ----

    public class FsmOwner : MonoBehaviour { }
    public class FsmCtx : EnumFSM_Ex.Context<FsmOwner> { public List<string> log = new List<string>(); }
    /// <summary>
    /// A state that logs its start with the owner's names and its end, so the log shows order and
    /// which GameObject and transform the state sees.
    /// </summary>
    class ExState : EnumFSM_Ex.State<St, FsmOwner, FsmCtx>
    {
        public override void OnStart() => ctx.log.Add(name + "@" + gameObject.name + "/" + transform.name);
        public override void OnEnd() => ctx.log.Add("end " + name);
    }
    class ExMachine : EnumFSM_Ex.StateMachine<St, FsmOwner, FsmCtx>
    {
        public ExMachine(FsmOwner o) : base(o, St.Run) { }
        /// <summary>
        /// Called by the base machine to fill ctx and states; only Idle and Run get a state, and
        /// the context carries the owner.
        /// </summary>
        protected override void InitStateAndContext()
        {
            ctx = new FsmCtx { owner = owner };
            states[St.Idle] = new ExState().Init(ctx, St.Idle);
            states[St.Run] = new ExState().Init(ctx, St.Run);
        }
    }

    [Fact]
    public void EnumFSM_Ex_builds_its_states_on_the_owner_and_starts_in_the_start_state()
    {
        // The constructor enters Run at once, logging "Run@hero/hero": a state's gameObject and
        // transform are the owner's.
        var m = new ExMachine(new GameObject("hero").AddComponent<FsmOwner>());
        m.ChangeStateForce(St.Dead);                 // a value without a state ends the current
        // Dead started nothing, so leaving it logs no end line before Idle starts.
        m.ChangeStateForce(St.Idle);
        Assert.Equal(new[] { "Run@hero/hero", "end Run", "Idle@hero/hero" }, m.ctx.log);
    }

    // ---- JsDictP, Util ----

    [Fact]
    public void JsDictP_keys_ints_and_enums_as_strings_and_missing_keys_give_the_default()
    {
        var d = new JsDictP<int>();
        // An int key and its decimal string hit the same entry, and an enum key uses its name.
        d[3] = 30;
        d[St.Run] = 7;
        d["x"] = 1;
        Assert.Equal(30, d["3"]);
        Assert.Equal(7, d["Run"]);
        Assert.Equal(1, d["x"]);
        // Reading a missing key returns 0 and, as Count stays 3, adds no entry.
        Assert.Equal((0, 0, 0), (d[4], d[St.Dead], d["y"]));
        Assert.Equal(3, d.Count);
    }

    [Fact]
    public void Util_reparents_sets_layers_lays_out_circles_and_joins()
    {
        var root = new GameObject("root").transform;
        // Root at x 5 with scale 2 makes it visible whether children keep world or local values
        // after reparenting.
        root.position = new Vector3(5, 0, 0);
        root.localScale = new Vector3(2, 2, 2);
        var a = new GameObject("a").transform;
        var b = new GameObject("b").transform;
        a.position = b.position = new Vector3(1, 1, 1);
        // SetParent01 zeroes a's local position, putting it at the root's world position, and sets
        // a local scale of 0.5, which is world scale 1 under the parent's 2.
        Util.SetParent01(a, root);
        Util.SetParent001(b.gameObject, root.gameObject);
        Assert.Equal(new Vector3(5, 0, 0), a.position);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), a.localScale);
        // SetParent001 leaves b at a local scale of one.
        Assert.Equal(Vector3.one, b.localScale);

        // b is inactive, and the layer walk still reaches it.
        b.gameObject.SetActive(false);
        Util.SetLayerAllChild(root, 8);
        Assert.Equal((8, 8, 8), (root.gameObject.layer, a.gameObject.layer, b.gameObject.layer));

        var pts = new List<Vector3>();
        // Four points on a radius-2 circle; adding the rotation's y to the point's y lets one
        // comparison check both, for example index 1 at (0, 0, 2) with y rotation -90.
        Util.Math.CircleXZ(4, 2f, (i, p, r) => pts.Add(p + new Vector3(0, r.y, 0)));
        Assert.Equal(new Vector3(0, -90, 2), pts[1], new VecEq());
        Assert.Equal(new Vector3(-2, -180, 0), pts[2], new VecEq());

        Assert.Equal("1,2,3", Util.String.ToString(new[] { 1, 2, 3 }, i => i.ToString()));
        // Cutter keeps the first 3 characters.
        Assert.Equal("abc", Util.String.Cutter("abcdef", 3));
        var list = new List<int> { 1 };
        // Array.Add appends the second list's items to the first in place.
        Util.Array.Add(list, new List<int> { 2, 3 });
        Assert.Equal(new[] { 1, 2, 3 }, list);
    }

    /// <summary>
    /// Compares vectors within 0.001 to absorb float error; the constant hash code makes every pair
    /// reach Equals.
    /// </summary>
    class VecEq : IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 x, Vector3 y) => (x - y).magnitude < 1e-3f;
        public int GetHashCode(Vector3 v) => 0;
    }

    class Pair { public int n; public string s; }

    [Fact]
    public void Util_Copy_writes_the_first_arguments_fields_into_the_second()
    {
        var from = new Pair { n = 1, s = "one" };
        var to = new Pair { n = 2, s = "two" };
        // Fields go from the first argument to the second; the source stays as it was.
        Util.Copy(from, to);
        Assert.Equal((1, "one"), (to.n, to.s));
        Assert.Equal((1, "one"), (from.n, from.s));
    }

    // ---- ColliderEnter, TriggerEnter ----

    [Fact]
    public void ColliderEnter_and_TriggerEnter_pass_on_what_touched_them()
    {
        // The body has a rigidbody without gravity so it stays at the origin, overlapping the wall
        // and the trigger zone on the first physics step.
        var body = new GameObject("body");
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().useGravity = false;
        var ce = body.AddComponent<ColliderEnter>();
        Collision hit = null;
        ce.onEnter += c => hit = c;
        var wall = new GameObject("wall").AddComponent<BoxCollider>();
        var zone = new GameObject("zone");
        var zc = zone.AddComponent<BoxCollider>();
        zc.isTrigger = true;
        var te = zone.AddComponent<TriggerEnter>();
        var seen = new List<string>();
        Action<Collider> keep = c => seen.Add(c.name), drop = c => seen.Add("dropped");
        te.Listen(true, keep);
        te.Listen(true, drop);
        // Listen(false, drop) takes drop off again, so only keep records the body.
        te.Listen(false, drop);
        Engine.Step(0.1f);
        // The trigger component keeps its own collider in cld.
        Assert.Same(zc, te.cld);
        Assert.Same(wall, hit.collider);
        Assert.Equal(new[] { "body" }, seen);
    }

    // ---- Rollnum, PageDrag ----

    [Fact]
    public void Rollnum_counts_up_or_down_to_its_target_and_calls_back_once()
    {
        var txt = new GameObject("n").AddComponent<Text>();
        int ends = 0;
        // The callback passed to the constructor is called once for each finished roll.
        var r = new Rollnum(txt, () => ends++);
        r.Roll(0, 100, 0.5f);
        Engine.Step(0.25f);
        // Halfway through a 0.5 s roll from 0 to 100 the text holds a number strictly between the
        // ends.
        int mid = int.Parse(txt.text);
        Assert.InRange(mid, 1, 99);
        Engine.Step(1.5f);
        Assert.Equal(("100", 1), (txt.text, ends));
        // Rolling down from 100 to 40 lands on the target too, and the count reaches 2.
        r.Roll(100, 40, 0.5f);
        Engine.Step(2f);
        Assert.Equal(("40", 2), (txt.text, ends));
    }

    /// <summary>
    /// Records each page index the pager selects.
    /// </summary>
    public class Pages : PageDrag
    {
        public List<int> picked = new List<int>();
        protected override void OnItemSelect(int index) => picked.Add(index);
    }

    [Fact]
    public void PageDrag_moves_to_the_page_dragged_to()
    {
        // A 3000-wide strip holding three 1000-wide pages inside a parent view.
        var strip = new GameObject("strip").transform as RectTransform;
        strip.SetParent(new GameObject("view").transform);
        strip.sizeDelta = new Vector2(3000, 100);
        for (int i = 0; i < 3; i++)
        {
            var page = new GameObject("p" + i).transform as RectTransform;
            page.sizeDelta = new Vector2(1000, 100);
            page.SetParent(strip);
        }
        // The pager is added while inactive and its target set before activation, so its
        // enable-time setup already sees the strip.
        var go = new GameObject("pager");
        go.SetActive(false);
        var pd = go.AddComponent<Pages>();
        pd.target = strip;
        go.SetActive(true);

        // The event system hands begin-drag and the first drag the same event.
        void Drag(float dx) { var e = new PointerEventData(new Vector2(dx, 30)); pd.OnBeginDrag(e); pd.OnDrag(e); }
        // Init selects page 0, which puts the strip at x 1000; page 1 sits at 0 and page 2 at
        // -1000.
        pd.Init();
        Assert.Equal(1000f, strip.anchoredPosition.x, 3);
        // The strip follows the drag: 1000 - 1700 = -700.
        Drag(-1700);
        Assert.Equal(new Vector2(-700, 0), strip.anchoredPosition);
        pd.OnEndDrag(new PointerEventData());
        // From -700 the nearest page stop is -1000, page 2, so 0.3 s later it is there and 2 is
        // selected after the 0 from Init.
        Engine.Step(0.3f);
        Assert.Equal(-1000f, strip.anchoredPosition.x, 3);
        Assert.Equal(new[] { 0, 2 }, pd.picked);

        // From -1000 a +1700 drag reaches 700, so the snap heads back toward page 0 at 1000.
        Drag(1700);
        pd.OnEndDrag(new PointerEventData());
        Engine.Step(0.1f);
        float x = strip.anchoredPosition.x;                      // snapping back to the first page, a new drag stops the snap
        Drag(-300);
        Engine.Step(0.3f);
        // With no end-drag after the second drag, no snap resumes, and the strip holds at exactly
        // x - 300.
        Assert.Equal(x - 300, strip.anchoredPosition.x, 3);
    }

    // ---- UIGradient, FDGradient ----

    static void Near(Color c, UIVertex vx)
    {
        // Compares as 0..255 bytes within 1, allowing for rounding on each channel.
        Color32 e = c, v = vx.color;
        Assert.True(Math.Abs(e.r - v.r) <= 1 && Math.Abs(e.g - v.g) <= 1 && Math.Abs(e.b - v.b) <= 1, e + " vs " + v);
    }

    [Fact]
    public void UIGradient_colours_the_vertices_from_its_gradient_file()
    {
        var go = new GameObject("bar");
        var img = go.AddComponent<Image>();
        var ug = Engine.AddSceneComponent<UIGradient>(go);
        ug.ChangeGradient(1, 0);                 // 1.json: vertical, bottom to top
        Near(new Color(0.2f, 0.4f, 0.8f), img.vertices[0]);
        Near(new Color(0.9f, 0.5f, 0.3f), img.vertices[1]);
        ug.ChangeGradient(2, 0);                 // 2.json: horizontal, left to right
        Near(new Color(0.1f, 0.6f, 0.5f), img.vertices[1]);
        Near(new Color(0.9f, 0.8f, 0.3f), img.vertices[2]);
        // The third argument animates the offset up to 0.5; 1.1 s is enough for it to settle.
        ug.ChangeGradient(1, 0.5f, true);
        Engine.Step(1.1f);
        Assert.Equal(0.5f, ug.Offset, 3);
        Near(new Color(0.6f, 0.2f, 0.7f), img.vertices[1]);
    }

    [Fact]
    public void UIGradient_SaveData_writes_a_file_that_LoadData_reads_back()
    {
        // The file is written under Resources/GradientData and deleted in finally, so no later run
        // finds a stale 97.json.
        var file = Path.Combine(Application.dataPath, "Resources", "GradientData", "97.json");
        try
        {
            var src = Engine.AddSceneComponent<UIGradient>(new GameObject("a"));
            src.GradientType = UIGradient.Type.Horizontal;
            src.step = 0.3f;
            src.gradient.SetKeys(new[] { new GradientColorKey(new Color(1, 0, 0, 1), 0), new GradientColorKey(new Color(0, 0, 1, 1), 1) },
                new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            src.SaveData(97);

            var go = new GameObject("b");
            var img = go.AddComponent<Image>();
            var dst = Engine.AddSceneComponent<UIGradient>(go);
            dst.LoadData(97);
            // Type, step and the two-key red-to-blue gradient all come back from the file into a
            // new component.
            Assert.Equal((UIGradient.Type.Horizontal, 0.3f), (dst.GradientType, dst.step));
            Near(new Color(1, 0, 0, 1), img.vertices[0]);
            Near(new Color(0, 0, 1, 1), img.vertices[3]);
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void FDGradient_components_send_their_values_to_the_material()
    {
        var a = new GameObject("angle");
        var r = a.AddComponent<Renderer>();
        var ang = a.AddComponent<FDGradientAngle>();
        // The centre is sent to the renderer's shared material as _CenterX and _CenterY.
        ang.Center = new Vector2(0.2f, 0.7f);
        var lin = new GameObject("linear");
        lin.transform.localScale = new Vector3(2, 1, 1);
        var lr = lin.AddComponent<Renderer>();
        var flin = lin.AddComponent<FDGradientLinear>();
        // With x scale 2, 45 degrees becomes atan(tan 45 × 2) = 63.43 in the material.
        flin.Angle = 45;
        var ui = new GameObject("ui");
        (ui.transform as RectTransform).sizeDelta = new Vector2(200, 100);
        var img = ui.AddComponent<Image>();
        var lui = Engine.AddSceneComponent<FDGradientLinearUI>(ui);
        // The UI size 200 by 100 has the same 2:1 ratio: atan(tan 30 × 2) = 49.11.
        lui.Angle = 30;
        Engine.Frame();

        Assert.Same(r.sharedMaterial, ang.GradientMat);
        Assert.Equal((0.2f, 0.7f), (r.sharedMaterial.GetFloat("_CenterX"), r.sharedMaterial.GetFloat("_CenterY")));
        Assert.Equal(63.43f, lr.sharedMaterial.GetFloat("_Angle"), 2);
        // For a UI image the material goes on the Image itself, not on a renderer.
        Assert.Same(lui.GradientMat, img.material);
        Assert.Equal(49.11f, lui.GradientMat.GetFloat("_Angle"), 2);
        ang.Center = new Vector2(0.9f, 0.1f);
        // A changed centre is picked up on the next frame.
        Engine.Frame();
        Assert.Equal(0.9f, r.sharedMaterial.GetFloat("_CenterX"));
        flin.Angle = 135;                                        // past 90 the slant keeps its quadrant
        lui.Angle = 150;
        Engine.Frame();
        // tan 135 × 2 = -2, and atan gives -63.43; adding 180 keeps it past 90 at 116.57, and
        // likewise 150 gives 180 - 49.11 = 130.89.
        Assert.Equal(116.57f, lr.sharedMaterial.GetFloat("_Angle"), 2);
        Assert.Equal(130.89f, lui.GradientMat.GetFloat("_Angle"), 2);
    }

    // ---- small components ----

    [Fact]
    public void UIDepth_sets_a_canvas_order_or_the_child_renderers_order()
    {
        var ui = new GameObject("ui").AddComponent<UIDepth>();
        ui.order = 5;
        // With isUI false the order goes to renderers below it, and no Canvas is added.
        var fx = new GameObject("fx").AddComponent<UIDepth>();
        fx.isUI = false;
        fx.order = 7;
        var child = new GameObject("spark").AddComponent<Renderer>();
        child.transform.SetParent(fx.transform);
        Engine.Frame();
        var canvas = ui.GetComponent<Canvas>();
        Assert.Equal((true, 5), (canvas.overrideSorting, canvas.sortingOrder));
        Assert.Equal(7, child.sortingOrder);
        Assert.Null(fx.GetComponent<Canvas>());
    }

    [Fact]
    public void UIParticleScale_rescales_child_particles_from_their_first_scale_each_frame()
    {
        var root = new GameObject("fx");
        var ps = new GameObject("ps").AddComponent<ParticleSystem>();
        ps.transform.SetParent(root.transform);
        ps.transform.localScale = new Vector3(2, 2, 2);
        // The component records the child's scale of 2 when it is added; the later 9 is
        // overwritten on the next frame.
        root.AddComponent<UIParticleScale>();
        ps.transform.localScale = new Vector3(9, 9, 9);
        Engine.Frame();
        Assert.Equal(new Vector3(2, 2, 2), ps.transform.localScale);   // 1080x1920 is not narrower than 750x1334
    }

    [Fact]
    public void SZUIRenderQueue_writes_the_queue_into_the_shared_material()
    {
        var once = new GameObject("once");
        var r1 = once.AddComponent<Renderer>();
        var q1 = once.AddComponent<SZUIRenderQueue>();
        // runOnlyOnce makes the component disable itself after writing the queue once.
        q1.renderQueue = 3100;
        q1.runOnlyOnce = true;
        var always = new GameObject("always");
        var r2 = always.AddComponent<Renderer>();
        // Left at its defaults, this one writes 3000.
        always.AddComponent<SZUIRenderQueue>();
        Engine.Frame();
        Assert.Equal((3100, 3000), (r1.sharedMaterial.renderQueue, r2.sharedMaterial.renderQueue));
        Assert.False(q1.enabled);
        // Only the component still enabled writes its queue back over the 2000.
        r1.sharedMaterial.renderQueue = r2.sharedMaterial.renderQueue = 2000;
        Engine.Frame();
        Assert.Equal((2000, 3000), (r1.sharedMaterial.renderQueue, r2.sharedMaterial.renderQueue));
    }

    [Fact]
    public void TestGetModuleSize_scales_the_object_to_the_screen()
    {
        // Tagged MainCamera so the component can find the camera.
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var go = new GameObject("module");
        go.transform.localScale = new Vector3(1, 1, 3);
        go.AddComponent<TestGetModuleSize>();
        Engine.Frame();
        // x becomes 11 × 1080 / 1125 and y 28 × 1920 / 2436 for the 1080 by 1920 screen, while z
        // keeps its 3.
        Assert.Equal(new Vector3(11 * 1080 / 1125f, 28 * 1920 / 2436f, 3), go.transform.localScale, new VecEq());
    }

    [Fact]
    public void GlobalUnloadData_keeps_the_first_across_scene_loads_and_removes_later_ones()
    {
        var first = new GameObject("g1").AddComponent<GlobalUnloadData>();
        var second = new GameObject("g2");
        second.AddComponent<GlobalUnloadData>();
        // Unity's overloaded == reports a destroyed object as null: the second copy removes its
        // own GameObject at once.
        Assert.True(second == null);
        var plain = new GameObject("plain");
        Engine.RegisterScene0(() => { });
        // Loading scene 0 destroys the ordinary object but not the first GlobalUnloadData.
        Engine.LoadScene0();
        Engine.Frame();
        Assert.True(first != null);
        Assert.True(plain == null);
    }
}
