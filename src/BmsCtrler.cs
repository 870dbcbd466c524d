/*
 * Collects gameplay analytics: UI and app-lifecycle events are turned into UBDA events, and the
 * resulting UBDA messages come back through OnEvent_SOD. There they are batched into a JSON array
 * in a shared StringBuilder and posted as form data once the batch is full, or when the app hides
 * or exits. The constructor subscribes to everything and starts an asynchronous launch-config
 * request, which may later change the batch size or unsubscribe again. UIPageMgr and
 * LevelControl.instance must exist before construction, and Dispose must run to detach the
 * handlers.
 */
using LitJson;
using System;
using System.Net.Http;
using System.Text;
using UBDA;
using UnityEngine;

public class BMSCtrler
{
    /// <summary>
    /// Read from the environment variable on every access, falling back to the built-in host when
    /// it is unset.
    /// </summary>
    static string baseUrl => Environment.GetEnvironmentVariable("BMS_BASE_URL") ?? "https://game.analytics.example";
    const string baseUrl_debug = "https://t3game.analytics.example";
    const string USER_BEHAVIOR_LOG = "/statistics/user_behavior_log";
    const string SAVE_OP_DATA = "/common/user_op/save_op_data";
    const string LAUNCH_CONFIG = "/common/config/info";


    const string platformCode = "ios";
    const string app_name = "pushing-ios";
    const string bmsVersion = "Default";

    string ubl_fullUrl; // user behavior log
    string spd_fullUrl; // save op data
    /// <summary>
    /// Form-encoded body prefix; d_data= is placed last so the batched JSON array can be appended
    /// directly after it.
    /// </summary>
    string spd_postHead;

    /// <summary>
    /// Number of event objects currently in sb since the last flush; it decides whether a comma
    /// separator is needed and when the batch is full.
    /// </summary>
    int cacheCount = 0;
    const int DEFAULT_MAX_CACHE_COUNT = 5;
    int maxCacheCount = DEFAULT_MAX_CACHE_COUNT;
    /// <summary>
    /// Between flushes this always holds an opening "[" followed by zero or more comma-separated
    /// event objects, with no closing bracket.
    /// </summary>
    StringBuilder sb = new StringBuilder(512);
    /// <summary>
    /// Unix epoch, used to turn DateTime.UtcNow into whole seconds for each event's "t" field.
    /// </summary>
    DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);


 

    public BMSCtrler(string uid, string version){
        string playerParam = "open_id=" + uid;
        ubl_fullUrl = baseUrl + USER_BEHAVIOR_LOG + "?app_name=" + app_name + "&" + playerParam + "&platform_name=" + platformCode + "&event=";
       
        spd_fullUrl = baseUrl + SAVE_OP_DATA;
        spd_postHead = "version=" + version + "&app_name=" + app_name + "&" + playerParam + "&platform_name=" + platformCode + "&d_data=";
       
        // Subscribing happens before the config request, so events are collected with the default
        // batch size until the config arrives.
        Listen(true);

        // The opening bracket must be in place before the first OnEvent_SOD call appends an
        // object.
        sb.Append("[");

        // Not awaited: the constructor returns at once and the config result is applied later from
        // the continuation.
        GetLaunchConfig(version);
    }

    /// <summary>
    /// Only detaches handlers; events still cached in sb are not posted here.
    /// </summary>
    public void Dispose(){
        Listen(false);
    }

    /// <summary>
    /// Adds or removes the same set of handlers, so the on and off branches must be kept symmetric
    /// when a handler is added.
    /// </summary>
    void Listen(bool isOn){
        if(isOn){
            UIPageMgr.GetInstance().UIPageEvent += OnUIPageEvent;
            UIPageMgr.GetInstance().UIButtonEvent += OnUIButtonEvent;
            UIPageMgr.GetInstance().UISkinUnlockEvent += OnUISkinUnlockEvent;
            UIPageMgr.GetInstance().UIShopSkinUnlockEvent += OnUIShopSkinUnlockEvent;

            LevelControl.instance.GameAppHideEvent += OnGameAppHideEvent;
            LevelControl.instance.GameAppExitEvent += OnGameAppExitEvent;
        }else
        {
            UIPageMgr.GetInstance().UIPageEvent -= OnUIPageEvent;
            UIPageMgr.GetInstance().UIButtonEvent -= OnUIButtonEvent;
            UIPageMgr.GetInstance().UISkinUnlockEvent -= OnUISkinUnlockEvent;
            UIPageMgr.GetInstance().UIShopSkinUnlockEvent -= OnUIShopSkinUnlockEvent;


            LevelControl.instance.GameAppHideEvent -= OnGameAppHideEvent;
            LevelControl.instance.GameAppExitEvent -= OnGameAppExitEvent;
        }

        UBDA.Sender.Listen(isOn, OnEvent_SOD);
    }

    /// <summary>
    /// Flushes with isAsync false, so the batch goes out through HTTP.PostSyncRq.
    /// </summary>
    void OnGameAppHideEvent(object sender, EventArgs e){
        SendAllCacheingEvent(false);
    }

    void OnGameAppExitEvent(object sender, EventArgs e){
        SendAllCacheingEvent(false);
    }

    void OnUISkinUnlockEvent(object sender, UIPageMgr.UISkinUnlockEventArgs e){
        UbdaEvents.unlock.skin.Send(e._skinId);
    }

    void OnUIShopSkinUnlockEvent(object sender, UIPageMgr.UIShopSkinUnlockEventArgs e){
        UbdaEvents.unlock.shopSkin.Send(e._skinId);
    }

    /// <summary>
    /// Button types without a case here produce no event.
    /// </summary>
    void OnUIButtonEvent(object sender, UIPageMgr.UIButtonClickEventArgs e){
        switch(e._type){
            case UIPageMgr.BUTTON_TYPE.SETTINGS:
                UbdaEvents.button.setting.Send();
                break;
            case UIPageMgr.BUTTON_TYPE.SHOP:
                UbdaEvents.button.shop.Send();
                break;
            case UIPageMgr.BUTTON_TYPE.START_GAME:
                UbdaEvents.button.startGame.Send();
                break;
            case UIPageMgr.BUTTON_TYPE.VIBRATE:
                UbdaEvents.button.vibrate.Send();
                break;
            case UIPageMgr.BUTTON_TYPE.SOUND:
                UbdaEvents.button.sound.Send();
                break;
        }
    }

    void OnUIPageEvent(object sender, UIPageMgr.UIPageEventArgs e)
    {
        // Only page ENTER events are reported; every other page event is ignored.
        if (e._event != UIPageMgr.PAGE_EVENT.ENTER) return;
        switch(e._type){
            case UIPageMgr.PAGE_TYPE.HOME:
                UbdaEvents.page.into.home.Send();
                break;
            case UIPageMgr.PAGE_TYPE.IN_GAME:
                UbdaEvents.page.into.play.Send(Data_Game.instance.GetCurDisplayLevel());
                break;
            case UIPageMgr.PAGE_TYPE.LEVEL_COMPLETED:
                // Sends the displayed level minus one, e.g. display level 8 reports 7.
                UbdaEvents.page.into.levelCompleted.Send(Data_Game.instance.GetCurDisplayLevel() - 1);
                break;
            case UIPageMgr.PAGE_TYPE.LEVEL_FAILED:
                UbdaEvents.page.into.levelFailed.Send(Data_Game.instance.GetCurDisplayLevel());
                break;
        }
    }

    /// <summary>
    /// Overload for callbacks that pass an object; the argument is ignored and a non-async flush is
    /// done.
    /// </summary>
    void SendAllCacheingEvent(object arg){
        SendAllCacheingEvent(false);
    }


    /// <summary>
    /// Appends one object of the form {"act":"A_B_C","wds":"X_Y_Z","t":seconds}, joining the three
    /// lv*e and three lv*c parts of the message with underscores.
    /// </summary>
    void OnEvent_SOD(UBDA.Msg msg){
        if (cacheCount > 0)
            sb.Append(",");
        
        sb.Append("{\"act\":\"").Append(msg.lv1e).Append("_").Append(msg.lv2e).Append("_").Append(msg.lv3e);
        sb.Append("\",\"wds\":\"").Append(msg.lv1c).Append("_").Append(msg.lv2c).Append("_").Append(msg.lv3c);
        // Truncated to whole seconds by the long cast.
        sb.Append("\",\"t\":").Append((long)(DateTime.UtcNow - date1970).TotalSeconds);
        sb.Append("}");
        cacheCount++;
        // With the default of 5, the fifth cached event triggers the post; a configured
        // maxCacheCount of 0 or less makes every event post at once, because cacheCount is already
        // 1.
        if (cacheCount < maxCacheCount)
            return;
        
        SendAllCacheingEvent(true);
    }

    void SendAllCacheingEvent(bool isAsync){
        // An empty batch is not sent, so no bare "[]" is ever posted.
        if(cacheCount == 0){
            return;
        }

        // The array is closed and the buffer reset before sending, so events that arrive while the
        // request is awaited start a new batch.
        sb.Append("]");
        string d_data = spd_postHead + sb.ToString();

        cacheCount = 0;
        sb.Clear();
        sb.Append("[");

        SendToNet(spd_fullUrl, d_data, isAsync);
    }

    /// <summary>
    /// Makes up to five attempts and treats a response as success only if it contains the text
    /// "code":0; a thrown exception leaves rsl empty, so that attempt counts as a failure.
    /// </summary>
    async void SendToNet(string url, string data, bool isAsync){
        int tryCount = 1;
        while (tryCount <= 5)
        {
            string rsl = "";
            try
            {
                rsl = await (isAsync ? HTTP.Post(url, data) : HTTP.PostSyncRq(url, data));
            }
            catch (Exception e)
            {
            }
            if (rsl.Contains("\"code\":0"))
            {
                break;
            }
            else
                tryCount++;
        }
    }

    /// <summary>
    /// Response envelope of the config endpoint; data holds the payload typed by T.
    /// </summary>
    class BmsRsp<T> 
    {
        public int code;
        public string msg;
        public T data;
    }

    [Serializable]
    class BmsLaunchConfigVersion{
        public string version;
        public BmsLaunchJO config;
    }

    [Serializable]
    public class BmsLaunchJO{
        /// <summary>
        /// Logging stays on only when this equals 1.
        /// </summary>
        public int bmsPlayerLog;
        public int maxCacheCount;
    }

    async void GetLaunchConfig(string version)
    {
        // The query uses the fixed bmsVersion value; the game version passed in is used only to
        // pick an entry from the returned array.
        string url = baseUrl + LAUNCH_CONFIG + "?app_name=" + app_name + "&version=" + bmsVersion;
        var result = await HTTP.Get(url);
        try
        {
            // Any parse failure, or a null data array making Array.Find throw, lands in the catch
            // and leaves the defaults in place.
            var rsp = JsonUtility.FromJson<BmsRsp<BmsLaunchConfigVersion[]>>(result);
            var thisVersion = Array.Find(rsp.data, v => v.version == version);
            // No entry for this version keeps the default batch size and leaves logging on.
            if (thisVersion == null)
            {
                return;
            }
            maxCacheCount = thisVersion.config.maxCacheCount;
            if(thisVersion.config.bmsPlayerLog != 1){
                // Detaches all handlers, including the UBDA sender callback, so no further events
                // are cached or posted.
                Listen(false);
            }
                
        }
        catch (Exception e)
        {
        }
    }
}
