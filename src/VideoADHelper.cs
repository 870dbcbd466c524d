/*
 * Acts as a single access point for showing rewarded or skippable video ads. The outcome goes to
 * one caller-supplied callback as an int: 1 for success, 2 for failure.
 */
using UnityEngine;
using UnityEngine.Events;

public class VideoADEvent : UnityEvent<int>
{
}

public class VideoADHelper : MonoBehaviour
{
    VideoADEvent videoADEvent=new VideoADEvent();
    static public VideoADHelper instance;
    CSJCtrler androidAd;

    private void Awake()
    {
        // The last Awake wins, so if two helpers exist the static field points to whichever woke
        // last.
        instance = this;
    }

    void Start()
    {  
        // The Play methods need Start to have run first, because they call this controller.
        androidAd = new CSJCtrler();
        
    }

    UnityAction<int> action;
    public bool PlayRewardVideoAD(UnityAction<int> eventFunction)
    {
        action = new UnityAction<int>(eventFunction);
        // Only the callback from the most recent Play call receives the result.
        videoADEvent.RemoveAllListeners();
        videoADEvent.AddListener(action);
        //Reward
        androidAd.ShowAd(ADType.Video, "", OnResult, OnShow);
        // Returns true whatever happens to the ad; the real outcome arrives only through the
        // callback.
        return true;
    }

    public bool PlayFullScreenVideoAD(UnityAction<int> eventFunction)
    {
        action = new UnityAction<int>(eventFunction);
        videoADEvent.RemoveAllListeners();
        videoADEvent.AddListener(action);
        // interstitial
        androidAd.ShowAd(ADType.VideoSkipable, "", OnResult, OnShow);
        return true;
    }

    void OnShow()
    {

    }

    /// <summary>
    /// Lets outside code send a result code straight to the current callback.
    /// </summary>
    public void OnResult(int isSuccess)
    {
        videoADEvent.Invoke(isSuccess);
    }

    void OnResult(ADResult rsl)//Video callback 1: success 2: fail
    {
        Debug.Log("[CSJ VideoADHelper::OnResult]");
        if (rsl.isSuccess)
        {  
            videoADEvent.Invoke(1);
        }
        else
        {          
            videoADEvent.Invoke(2);
        }       
    }
}
