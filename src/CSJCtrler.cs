/*
 * Adapts the game's IADCtrler calls to Android ad calls. ShowAd stores the caller's result
 * callback and routes the video types through the IADPlayer members, which call static methods on
 * a Java UnionSdkUtils object. The constructor creates a listener GameObject whose results come
 * back through OnVideoAdResult, which hands each one to the stored callback and then clears it.
 * Init(false) must run before any show call, because it sets iad and _ajc.
 */
using static WonderAdPlayer;
using System;
using UnityEngine;

public class CSJCtrler : IADCtrler, IADPlayer
{
    public const string NAME_OF_GO_WITH_ANDRIOD_CB = "GameEntry";

    public const string APP_ID = "YOUR_APP_ID";
    public const string GAME_INFO = "全民推推推";
    public const string PACKAGE_NAME = "com.yw.csjsdklib.Unity2Android";

    public const string SLOT_ID_BANNER_AD = "YOUR_BANNER_SLOT_ID";
    public const string SLOT_ID_FULL_SCREEN_VIDEO_AD = "YOUR_FULL_SCREEN_VIDEO_SLOT_ID";
    public static int INDEX_REWARD_VIDEO_ADS = 0;
    public static string[] SLOT_IDS_OF_REWARD_VIDEO_AD =
    {
        "YOUR_REWARD_VIDEO_SLOT_ID_1","YOUR_REWARD_VIDEO_SLOT_ID_2","YOUR_REWARD_VIDEO_SLOT_ID_3"
    };

    /// <summary>
    /// Each read returns the next slot ID and advances the shared index, wrapping to 0 after the
    /// last one. With three IDs, successive reads use indices 0, 1, 2, 0.
    /// </summary>
    public static string SLOT_ID_REWARD_VIDEO_AD
    {
        get
        {
            if (INDEX_REWARD_VIDEO_ADS == SLOT_IDS_OF_REWARD_VIDEO_AD.Length)
            {
                INDEX_REWARD_VIDEO_ADS = 0;
            }
            return SLOT_IDS_OF_REWARD_VIDEO_AD[INDEX_REWARD_VIDEO_ADS++];
        }
    }

    IADPlayer iad;

    AndroidJavaObject _ajc;

    /// <summary>
    /// Holds only the most recent caller's callback, so a second ShowAd before a result arrives
    /// replaces the first.
    /// </summary>
    Action<ADResult> onVideoResult;

    CSJAdCallBackListener listener;

    void Log(string msg)
    {
        Debug.Log(DateTime.Now + " [CSJCtrler] - " + msg);
    }

    public CSJCtrler()
    {
        Log("[Ctor]");
        GameObject goListener = new GameObject(NAME_OF_GO_WITH_ANDRIOD_CB);
        listener = goListener.AddComponent<CSJAdCallBackListener>();
        listener.onResult = OnVideoAdResult;
        // Init() only logs; Init(false) does the real setup without showing a splash.
        Init();
        Init(false);
    }

    public void ShowAd(ADType type, string id, Action<ADResult> onResult, Action onShow)
    {
        // onShow fires immediately, before any request is made, whatever the type.
        onShow?.Invoke();
        switch (type)
        {
            case ADType.Banner:
                {
                    break;
                }
            case ADType.VideoSkipable:
                {
                    onVideoResult = onResult;
                    ShowFullScrrenVideoAd();
                    break;
                }
            case ADType.Video:
                {
                    onVideoResult = onResult;
                    ShowRewardVideoAd();
                    break;
                }
            default:
                break;
        }
    }

    public void PreLoadAd(ADType type, string id, Action<ADResult> onResult)
    {
    }

    public void HideAd(ADType type, string id)
    {
    }

    void Init()
    {
        Log("[Init]");
    }

    void ShowRewardVideoAd()
    {
        Log("[ShowRewardVideoAd]");
        // ShowRewardAD ignores the id argument and calls showRewardVideo.
        iad.ShowRewardAD(1);
    }

    void ShowFullScrrenVideoAd()
    {
        Log("[ShowFullScrrenVideoAd]");
        iad.ShowFullScreenAD();
    }

    void OnVideoAdResult(ADResult rsl)
    {
        Log("[OnVideoAdResult] " + rsl.isSuccess + ", " + rsl.failReason + ", " + (onVideoResult == null));
        onVideoResult?.Invoke(rsl);
        // Clearing means each stored callback fires at most once, so a later duplicate success
        // callback reaches no caller.
        onVideoResult = null;
    }


    
    public void Init(bool showSplash)
    {
        // iad points at this same object, so the show helpers dispatch through the explicit
        // IADPlayer implementations below.
        iad = this;
        var cb = GameObject.Find("unionSdkCallback");
        // An existing unionSdkCallback object is reused and the component is added only if
        // missing, so repeated Init calls don't duplicate them. DontDestroyOnLoad keeps a newly
        // created object across scene loads.
        if (cb == null)
        {
            cb = new GameObject();
            cb.name = "unionSdkCallback";
            GameObject.DontDestroyOnLoad(cb);
        }
        if (cb.GetComponent<UnionSdkAdCallback>() == null) cb.AddComponent<UnionSdkAdCallback>();
        _ajc = new AndroidJavaObject("com.wonder.unionsdk.UnionSdkUtils");
        if (showSplash) ShowSplash();
    }

    bool IADPlayer.LoadRewardAD()
    {
        // 不需要提前加载
        return false;
    }

    void IADPlayer.ShowRewardAD(int id)
    {
        _ajc.CallStatic("showRewardVideo");
    }

    void IADPlayer.CheckRewardAD()
    {
    }

    void IADPlayer.LoadFullScreenAD()
    {
    }

    void IADPlayer.ShowFullScreenAD()
    {
        _ajc.CallStatic("showInterstitial");
    }

    void IADPlayer.ShowSplash()
    {
        _ajc.CallStatic("showSplash");
    }

    void IADPlayer.LoadBanner()
    {
    }

    void IADPlayer.ShowBanner()
    {
        _ajc.CallStatic("showBanner");
    }

    void IADPlayer.HideBanner()
    {
        _ajc.CallStatic("removeBanner");
    }

    public void ShowSplash()
    {
        _ajc.CallStatic("showSplash");
    }
}
