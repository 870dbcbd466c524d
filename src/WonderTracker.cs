/*
 * Sends each event name to a static Java method, with an empty second argument.
 */
using UnityEngine;

public class WonderTracker : ITracker
{

    /// <summary>
    /// Created when the tracker is constructed, not in Init.
    /// </summary>
    AndroidJavaObject _ajc = new AndroidJavaObject("com.wonder.unionsdk.UnionSdkUtils");

    public void CallEvent(string _eventName)
    {
        _ajc.CallStatic("UMEvent", _eventName, "");
    }

    public void Init()
    {

    }

    public void OnAppPause()
    {
    }

    public void OnAppStart()
    {
    }
}
