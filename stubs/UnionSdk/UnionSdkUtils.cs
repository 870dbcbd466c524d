// Stand-in for the Android ad SDK class com.wonder.unionsdk.UnionSdkUtils (reached through AndroidJavaObject.CallStatic).
using System.Collections.Generic;
using UnityEngine;

namespace com.wonder.unionsdk
{
    /// Ads answer as the real SDK does: on a later frame, by a message to the GameObject "unionSdkCallback".
    public static class UnionSdkUtils
    {
        /// Test switch: ads fail (reward video answers onRewardVideoFail; interstitial and splash do not show).
        public static bool Fail;
        /// Test record: every call, as { method, args... }.
        public static readonly List<string[]> Calls = new List<string[]>();
        /// Test record: whether a banner is showing.
        public static bool BannerShown;

        static readonly List<(string message, int frame)> pending = new List<(string, int)>();
        static Pump pump;

        static UnionSdkUtils()
        {
            UnityStub.Engine.Resetting += () => { Fail = false; BannerShown = false; Calls.Clear(); pending.Clear(); };
        }

        public static void showRewardVideo()
        {
            Record("showRewardVideo");
            Answer(Fail ? "onRewardVideoFail" : "onRewardVideoComplete");
        }

        public static void showInterstitial()
        {
            Record("showInterstitial");
            if (!Fail) { Answer("onInterstitialShow"); Answer("onInterstitialClose"); }
        }

        public static void showSplash()
        {
            Record("showSplash");
            if (!Fail) { Answer("onSplashShow"); Answer("onSplashClose"); }
        }

        public static void showBanner() { Record("showBanner"); BannerShown = true; }

        public static void removeBanner() { Record("removeBanner"); BannerShown = false; }

        public static void UMEvent(string eventId, string value) => Record("UMEvent", eventId, value);

        static void Record(params string[] call) => Calls.Add(call);

        static void Answer(string message)
        {
            if (pump == null)
            {
                var go = new GameObject("[UnionSdk]");
                Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<Pump>();
            }
            pending.Add((message, Loop.frameCount));
        }

        /// Hidden object that sends, in its Update, the answers queued in earlier frames.
        internal sealed class Pump : MonoBehaviour
        {
            void Update()
            {
                var due = pending.FindAll(p => p.frame < Loop.frameCount);
                pending.RemoveAll(p => p.frame < Loop.frameCount);
                foreach (var (message, _) in due)
                {
                    var cb = GameObject.Find("unionSdkCallback");
                    if (cb != null) cb.SendMessage(message, "");
                }
            }
        }
    }
}
