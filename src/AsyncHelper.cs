/*
 * Wraps one pending async handle, a Timer id or a DOTween Tween, so that assigning a new one
 * through Real cancels the old one first; OnCpl resets the handle and then raises onCpl.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于管理一组异步回调
/// 当 real 被赋值时，对原有的 real 执行 Clear 操作
/// 因此用于对象之间异步处理时，无须接入到生命周期
/// </summary>
public abstract class AsyncProxy<T>
{
    protected T real;

    public System.Action onCpl;

    public T Real
    {
        get => real;
        set
        {
            Clear();
            real = value;
        }
    }

    public abstract void OnCpl();

    public abstract void Clear();
}

public class TimerAsyncProxy : AsyncProxy<int>
{
    public override void OnCpl()
    {
        real = -1;
        onCpl?.Invoke();
    }

    public override void Clear()
    {
        // -1 is what OnCpl and Clear leave behind, so a repeated Clear does nothing.
        if( -1 == real ) return;
        Timer.ClearTimeOut( real );
        real = -1;
    }
}

public class TweenAsyncProxy : AsyncProxy<Tween>
{
    public override void OnCpl()
    {
        real = null;
        onCpl?.Invoke();
    }

    public override void Clear()
    {
        if( real == null ) return;
        if( !real.IsComplete() )
            real.Kill();
        real = null;
    }
}
