/*
 * A Unity component whose public callbacks each take one string argument that is only logged.
 * Every success callback and the load failure are turned into a single ADResult that is passed to
 * onResult.
 */
using System;
using UnityEngine;

public class CSJAdCallBackListener : MonoBehaviour
{
    public Action onShow;
    public Action<ADResult> onResult;

    private void Log(string msg)
    {
        Debug.Log(DateTime.Now + " [CSJAdCallBackListener] - " + msg);
    }

    private void OnAdFail(ADFailReason failReason)
    {
        Log("[OnAdFail] " + failReason);
        // errorCode keeps its default of 0. The null-conditional invoke means nothing happens when
        // no handler is attached.
        onResult?.Invoke(new ADResult() { isSuccess = false, failReason = failReason });
    }

    private void OnAdSuccess()
    {
        Log("[OnAdSuccess]");
        onResult?.Invoke(new ADResult() { isSuccess = true });
    }

    private void Awake()
    {
        Log("[Awake]");
    }

    public void AdSuccessCallBack(string arg)
    {
        Log("[AdSuccessCallBack]" + arg);
        OnAdSuccess();
    }

    public void AdLoadFailCallBack(string arg)
    {
        Log("[AdLoadFailCallBack]" + arg);
        // Every load failure maps to ADFailReason.Error, and the arg text is not parsed for a
        // reason.
        OnAdFail(ADFailReason.Error);
    }

    public void AdPullFullScreenAdSuccess(string arg)
    {
        Log("[AdPullFullScreenAdSuccess]" + arg);
        OnAdSuccess();
    }

    public void PullRewardAdSuccess(string arg)
    {
        Log("[PullRewardAdSuccess]" + arg);
        OnAdSuccess();
    }
}
