/*
 * Declares ad kinds, failure reasons and a controller that preloads, shows and hides ads by type
 * and slot, reporting through callbacks.
 */
using System;
using UnityEngine;

public enum ADType
{
    Banner,
    Video,
    VideoSkipable
}

public enum ADFailReason
{
    None,
    NotReady,
    NotCpl,
    Error
}

public interface IADCtrler
{
    void PreLoadAd(ADType type, string slot, Action<ADResult> onResult);
    void ShowAd(ADType type, string slot, Action<ADResult> onResult, Action onShow);
    void HideAd(ADType type, string slot);
}
