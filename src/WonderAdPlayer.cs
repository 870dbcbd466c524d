/*
 * Drives ads through static Java methods of an Android SDK class and routes the SDK's callbacks
 * back to VideoADHelper. Init must run before any show or hide call, because it creates the Java
 * object those calls go through.
 */
using UnityEngine;

public class WonderAdPlayer : IADPlayer
{
    AndroidJavaObject _ajc;

    public void CheckRewardAD()
    {
    }
    public void HideBanner()
    {
        _ajc.CallStatic("removeBanner");
    }

    /// <summary>
    /// The callback object is found or created by its name and kept across scene loads. Only one
    /// callback component is added to it.
    /// </summary>
    public void Init(bool showSplash)
    {
        GameObject callbackObj = GameObject.Find("unionSdkCallback");
        if (callbackObj == null)
        {
            callbackObj = new GameObject();
            callbackObj.name = "unionSdkCallback";
            GameObject.DontDestroyOnLoad(callbackObj);
        }
        if (callbackObj.GetComponent<UnionSdkAdCallback>() == null) callbackObj.AddComponent<UnionSdkAdCallback>();

        _ajc = new AndroidJavaObject("com.wonder.unionsdk.UnionSdkUtils");
        if(showSplash)
        {
            this.ShowSplash();
        }
    }

    public void LoadBanner()
    {
    }

    public void LoadFullScreenAD()
    {
    }

    public bool LoadRewardAD()
    {
        return true;
    }

    public void ShowBanner()
    {
        _ajc.CallStatic("showBanner");
    }

    public void ShowFullScreenAD()
    {
        _ajc.CallStatic("showInterstitial");
    }

    public void ShowRewardAD(int id)
    {
        _ajc.CallStatic("showRewardVideo");
    }

    public void ShowSplash()
    {
        _ajc.CallStatic("showSplash");
    }

    /// <summary>
    /// Its private handlers have no callers in this code and are reached by method name on the
    /// object named in Init, so neither name may change. Reward completion and interstitial close
    /// report 1; reward close or failure report 2.
    /// </summary>
    public class UnionSdkAdCallback : MonoBehaviour
    {
        private void onRequestPermissionsFail()
        {

        }
        
        private void onRewardVideoComplete()
        {
            VideoADHelper.instance.OnResult(1);
        }

        private void onRewardVideoClose()
        {
            VideoADHelper.instance.OnResult(2);
        }

        private void onRewardVideoFail()
        {
            VideoADHelper.instance.OnResult(2);
        }

        private void onInterstitialShow()
        {

        }

        private void onInterstitialClose()
        {
            VideoADHelper.instance.OnResult(1);
        }

        private void onFeedRenderSuccess()
        {

        }

        private void onFeedRenderFail()
        {

        }

        private void onSplashShow()
        {

        }

        private void onSplashClose()
        {

        }
        private void onUnionSdkInitSuccess() {

        }
    }
}
