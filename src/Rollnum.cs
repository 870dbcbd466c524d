/*
 * Animates a Text label counting from one integer to another on a Timer interval, then shows the
 * exact target and calls the optional end callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Rollnum
{
    Text txt;
    Action onEnd;
    int value;
    int target;
    int increments;
    int timer = -1;

    public Rollnum(Text txt, Action onEnd = null)
    {
        this.txt = txt;
        this.onEnd = onEnd;
    }

    public void Roll(int from, int to, float duration = 1, float interval = 0.024f)
    {
        // A roll already in progress is replaced, and the new one starts from the number currently
        // shown rather than from `from`.
        if (timer != -1)
        {
            from = value;
            Timer.ClearInterval(timer);
        }

        value = from;
        target = to;
        txt.text = from + "";
        // Step per tick, truncated: 0 to 1000 over 1 s at a 0.024 s interval gives 24, about 42
        // ticks. A step of 0 becomes 1 or -1. When from equals to, the step is -1 and the
        // count-down branch ends on the first tick.
        increments = (int)((to - from) * interval / duration);
        if (increments == 0)
            increments = value < target ? 1 : -1;

        timer = value < target ?
            Timer.SetInterval(OnRoll_Add, interval) :
            Timer.SetInterval(OnRoll_Sub, interval);
    }

    void OnRoll_Add()
    {
        value += increments;
        // An overshoot is never shown, because OnRollEnd writes the exact target.
        if (value >= target)
        {
            OnRollEnd();
        }
        else
            txt.text = value + "";
    }
    void OnRoll_Sub()
    {
        value += increments;
        if (value <= target)
        {
            OnRollEnd();
        }
        else
            txt.text = value + "";
    }

    void OnRollEnd()
    {
        txt.text = target + "";
        Stop();
        if (onEnd != null)
            onEnd();
    }

    /// <summary>
    /// Does not call onEnd; only reaching the target does.
    /// </summary>
    public void Stop()
    {
        Timer.ClearInterval(timer);
        timer = -1;
    }
}
