/*
 * Runs delayed, repeating, per-frame and per-physics-step callbacks as coroutines on one hidden
 * object, which is created on first use and kept across scene loads. Each scheduling call returns
 * a new integer id that maps to its coroutine until the id is cleared, and any of the clear
 * methods stops any kind of entry. Nested helpers add a chained delay sequence built on the same
 * timeouts, poll-based countdowns that need no coroutine, and a stopwatch that records tick marks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// (分布式单例)一个游戏对象内的计时器
/// </summary>
public class Timer : MonoBehaviour
{
    /// <summary>
    /// Reached only through Instance. Under Unity's null rules a destroyed instance compares equal
    /// to null, so the next call makes a new one.
    /// </summary>
    static Timer _instance;

    #region 外禀函数
    /// <summary>
    /// 外部调用：启动一个函数
    /// </summary>
    /// <param name="onTimeOut">事件</param>
    /// <param name="second">时间</param>
    /// <returns>timer</returns>
    public static int SetTimeOut(Action onTimeOut, float second = 0)
    {
        return Instance._SetTimeOut(onTimeOut, second);
    }

    /// <summary>
    /// 外部调用：清除一个TimeOut
    /// </summary>
    /// <param name="timer">timer</param>
    public static void ClearTimeOut(int timer)
    {
        Instance._ClearTimer(timer);
    }

    /// <summary>
    /// 外部调用：启动一个Interval
    /// </summary>
    /// <param name="onTimeOut">事件</param>
    /// <param name="second">时间</param>
    /// <returns>timer</returns>
    public static int SetInterval(Action onTimeOut, float second = 0)
    {
        return Instance._SetInterval(onTimeOut, second);
    }

    /// <summary>
    /// 清除指定Interval
    /// </summary>
    /// <param name="timer">Interval的timer</param>
    public static void ClearInterval(int timer)
    {
        Instance._ClearTimer(timer);
    }

    /// <summary>
    /// 外部调用：启动一个Update
    /// </summary>
    /// <param name="onUpdate">事件</param>
    /// <returns>timer</returns>
    public static int SetUpdate(Action onUpdate)
    {
        return Instance._SetUpdate(onUpdate);
    }

    /// <summary>
    /// 外部调用：启动一个FixedUpdate
    /// </summary>
    /// <param name="onFixUpdate">事件</param>
    /// <returns>timer</returns>
    public static int SetFixUpdate(Action onFixUpdate)
    {
        return Instance._SetFixUpdate(onFixUpdate);
    }

    /// <summary>
    /// 外部调用：清除一个Update
    /// </summary>
    /// <param name="timer">Update的timer</param>
    public static void ClearTimer(int timer)
    {
        Instance._ClearTimer(timer);
    }
    /// <summary>
    /// 外部调用：检测是否还有这个Timer
    /// </summary>
    /// <param name="timer">Timer ID</param>
    /// <returns></returns>
    public static bool ContainsTimer(int timer)
    {
        return Instance._ContainsTimer(timer);
    }
    #endregion

    #region 内部实现

    /// <summary>
    /// The first static call of any kind creates the "Timer" object, so scheduling works without
    /// placing a component in the scene.
    /// </summary>
    static Timer Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Timer");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Timer>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Maps each live id to its coroutine. Timeouts remove their own entry after firing; the other
    /// kinds stay until they are cleared.
    /// </summary>
    Dictionary<int, Coroutine> timers = new Dictionary<int, Coroutine>();
    /// <summary>
    /// Ids start at 1 and only grow, so -1 and 0 are never issued and callers can use -1 to mean
    /// "no timer".
    /// </summary>
    int lastTimer = 0;

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield before it returns. Every coroutine
    /// here yields before calling back, so the id is stored before any callback can run or clear
    /// it.
    /// </summary>
    int _SetTimeOut(Action onTimeOut, float second)
    {
        int timer = ++lastTimer;
        var cor = StartCoroutine(_SetTimeOut_Crt(onTimeOut, second, timer));
        timers[timer] = cor;
        return timer;
    }

    int _SetInterval(Action onInterval, float second)
    {
        int timer = ++lastTimer;
        var cor = StartCoroutine(_SetInterval_Crt(onInterval, second));
        timers[timer] = cor;
        return timer;
    }

    int _SetUpdate(Action onUpdate)
    {
        int timer = ++lastTimer;
        var cor = StartCoroutine(_SetUpdate_Crt(onUpdate));
        timers[timer] = cor;
        return timer;
    }

    int _SetFixUpdate(Action onFixUpdate)
    {
        int timer = ++lastTimer;
        var cor = StartCoroutine(_SetFixUpdate_Crt(onFixUpdate));
        timers[timer] = cor;
        return timer;
    }

    /// <summary>
    /// Unknown or already-cleared ids are ignored, so clearing twice, or clearing -1, does nothing.
    /// </summary>
    void _ClearTimer(int timer)
    {
        if (!timers.TryGetValue(timer, out Coroutine cor))
            return;

        timers.Remove(timer);
        if (cor != null)
            StopCoroutine(cor);
    }

    bool _ContainsTimer(int timer)
    {
        return timers.ContainsKey(timer);
    }

    /// <summary>
    /// A zero delay still suspends at the yield, so the callback never runs inside the SetTimeOut
    /// call itself.
    /// </summary>
    IEnumerator _SetTimeOut_Crt(Action onTimeOut, float second, int timer)
    {
        yield return new WaitForSeconds(second);
        onTimeOut();
        //从字典中移除
        _ClearTimer(timer);
    }

    /// <summary>
    /// The first call comes one full interval after scheduling, then one more per interval. The
    /// coroutine is not given its id, so it keeps running until ClearInterval or ClearTimer stops
    /// it.
    /// </summary>
    IEnumerator _SetInterval_Crt(Action onInterval, float second)
    {
        yield return new WaitForSeconds(second);
        while (true)
        {
            onInterval();
            yield return new WaitForSeconds(second);
        }
    }

    /// <summary>
    /// Runs once per frame after rendering, starting in the frame after scheduling.
    /// </summary>
    IEnumerator _SetUpdate_Crt(Action onUpdate)
    {
        yield return new WaitForEndOfFrame();
        while (true)
        {
            onUpdate();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Runs after each physics step, so it can run several times, or not at all, in one rendered
    /// frame.
    /// </summary>
    IEnumerator _SetFixUpdate_Crt(Action onFixUpdate)
    {
        yield return new WaitForFixedUpdate();
        while (true)
        {
            onFixUpdate();
            yield return new WaitForFixedUpdate();
        }
    }
    #endregion

    /// <summary>
    /// 顺序计时器
    /// </summary>
    public class Sequence
    {
        class Data
        {
            public Action action;
            public float delay;
        }
        /// <summary>
        /// Entries run in the order they were added. Add returns the same sequence so calls can be
        /// chained.
        /// </summary>
        List<Data> datas = new List<Data>();
        int curIndex = 0;
        /// <summary>
        /// Timer never issues -1, so calling Stop before Run clears nothing.
        /// </summary>
        int timer = -1;

        public Sequence Add(Action action)
        {
            Data d = new Data();
            d.action = action;
            datas.Add(d);
            return this;
        }

        /// <summary>
        /// 先延迟再执行
        /// </summary>
        /// <param name="action">要执行的方法</param>
        /// <param name="delay">延迟时间（单位：秒）</param>
        public Sequence Add(Action action, float delay)
        {
            Data d = new Data();
            d.action = action;
            d.delay = delay;
            datas.Add(d);
            return this;
        }

        public void Run()
        {
            // Starts again from the first entry and calls it at once. Needs at least one entry,
            // because datas[0] is read directly.
            curIndex = 0;
            RunCurIndex();
        }

        public void Stop()
        {
            // Cancels only the pending step. A later Run starts over from the first entry.
            ClearTimeOut(timer);
        }

        /// <summary>
        /// An entry's delay is the wait after that entry runs and before the next one, so the last
        /// entry's delay is never used; Add without a delay leaves 0. Example:
        /// Add(a,1).Add(b,2).Add(c) runs a, then b one second later, then c two seconds after b.
        /// </summary>
        void RunCurIndex()
        {
            Data entry = datas[curIndex];
            entry.action();

            curIndex += 1;
            if (curIndex >= datas.Count)
                return;

            timer = SetTimeOut(RunCurIndex, entry.delay);
        }
    }

    /// <summary>
    /// 计时器类（用于每一帧检查计时，这样没有GC和Timer申请）
    /// </summary>
    public class BlockTimer
    {
        /// <summary>
        /// Measured in seconds of Time.time, so a timeScale of 0 also pauses the countdown.
        /// </summary>
        public float duration;
        /// <summary>
        /// Stays 0 until some Start call, so before that hasPass counts from the beginning of play.
        /// </summary>
        protected float _startTime;

        /// <summary>
        /// 创建一个计时器
        /// </summary>
        public BlockTimer() { }
        /// <summary>
        /// 创建一个定时器
        /// </summary>
        /// <param name="duration">计时时间</param>
        public BlockTimer(float duration)
        {
            this.duration = duration;
        }

        /// <summary>
        /// 时间过了没
        /// </summary>
        public bool hasPass
        {
            get
            {
                // Example: Start at Time.time 10 with a duration of 2 makes this true from 12
                // onward.
                return Time.time - _startTime >= duration;
            }
        }

        /// <summary>
        /// 检查如果过了，就重置计时器，供循环用
        /// </summary>
        /// <returns>过了没</returns>
        public bool CheckAndReset()
        {
            // Restarts from the current time, not from the moment it became due. With duration 2
            // started at 10 and checked at 12.3, the next pass is at 14.3. Calling the virtual
            // Start makes a RandomBlockTimer draw a new duration on each cycle.
            if (!hasPass) return false;
            Start();
            return true;
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        /// <param name="duration">计时时间</param>
        public void Start(float duration)
        {
            // Not virtual, so on a RandomBlockTimer the given duration is kept until the next
            // parameterless Start draws a new one.
            this.duration = duration;
            _startTime = Time.time;
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public virtual void Start()
        {
            _startTime = Time.time;
        }
    }
    /// <summary>
    /// 随机计时器（用于类似怪多少秒出现一只之类的需求）
    /// </summary>
    public class RandomBlockTimer : BlockTimer
    {
        public float randomFrom;
        public float randomTo;

        /// <summary>
        /// 创建随机时间计时器
        /// </summary>
        public RandomBlockTimer()
            : base() { }
        /// <summary>
        /// 创建随机时间计时器
        /// </summary>
        /// <param name="randomFrom">随机范围-开始</param>
        /// <param name="randomTo">随机范围-结束</param>
        public RandomBlockTimer(float randomFrom, float randomTo)
            : base()
        {
            this.randomFrom = randomFrom;
            this.randomTo = randomTo;
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public override void Start()
        {
            // The float Random.Range includes both ends, and a new value is drawn on every Start
            // and every successful CheckAndReset.
            duration = UnityEngine.Random.Range(randomFrom, randomTo);
            base.Start();
        }
    }

    /// <summary>
    /// 计算用秒表（仅调试用）
    /// </summary>
    public class Stopwatch
    {
        public string name; //方法名
        /// <summary>
        /// Starts the clock and records an unnamed mark at about tick 0, so Stop always has a first
        /// record to measure from.
        /// </summary>
        public Stopwatch(string name)
        {
            this.name = name;
            sw.Start();
            Record("");
        }

        List<Mark> records = new List<Mark>();
        System.Diagnostics.Stopwatch sw
            = new System.Diagnostics.Stopwatch();
        class Mark
        {
            //名字
            public string name;
            //时间
            public long ticks;
        }

        /// <summary>
        /// 记录某个时间点
        /// </summary>
        public void Record(string mark)
        {
            records.Add(new Mark()
            {
                name = mark,
                ticks = sw.Elapsed.Ticks,
            });
        }

        public void Stop()
        {
            sw.Stop();

            string content = "\n";    //用来显示
            // Walks the marks in order and measures each gap from the previous mark, labelling it
            // with the later mark's name.
            Mark prevPoint = records[0];
            long totalTicks = prevPoint.ticks;

            for (int i = 1; i < records.Count; i++)
            {
                Mark rec = records[i];
                // Example: marks at 0, 500 and 1700 ticks give gaps of 500 and 1200 ticks, written
                // as 0.0500 and 0.1200 after the 0.0001 scale.
                content += rec.name + " : "
                + string.Format("{0:N4}",
                (rec.ticks - prevPoint.ticks) * 0.0001)
                + "ms\n";
                prevPoint = rec;
            }
            totalTicks = prevPoint.ticks - totalTicks;
        }
    }
}
