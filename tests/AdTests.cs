using System.Collections.Generic;
using com.wonder.unionsdk;
using UnityEngine;
using UnityStub;
using Xunit;

// Video ads through VideoADHelper, CSJCtrler and the ad SDK, the result (1 done, 2 failed) reaching the caller.
public class AdTests : GameTest
{
    readonly List<int> results = new List<int>();

    static VideoADHelper NewHelper()
    {
        var helper = new GameObject("VideoADHelper").AddComponent<VideoADHelper>();
        Engine.Frame(); // Start makes the ad controller
        return helper;
    }

    static bool Called(string method) => UnionSdkUtils.Calls.Exists(c => c[0] == method);

    [Fact]
    public void RewardAndFullScreenAdsAnswerTheCaller()
    {
        var helper = NewHelper();
        helper.PlayRewardVideoAD(results.Add);
        Engine.Step(0.1f);
        Assert.True(Called("showRewardVideo"));
        Assert.Equal(new[] { 1 }, results);

        var full = new List<int>();
        helper.PlayFullScreenVideoAD(full.Add);
        Engine.Step(0.1f);
        Assert.True(Called("showInterstitial"));
        Assert.Equal(new[] { 1 }, full);
        Assert.Equal(new[] { 1 }, results); // only the latest caller hears
    }

    [Fact]
    public void FailingAdsAnswerTwoWhereTheCodeHandlesIt()
    {
        var helper = NewHelper();
        UnionSdkUtils.Fail = true;
        helper.PlayRewardVideoAD(results.Add);
        Engine.Step(0.1f);
        Assert.Equal(new[] { 2 }, results);

        // A full-screen ad that fails sends no message the code listens to: the caller hears nothing.
        var full = new List<int>();
        helper.PlayFullScreenVideoAD(full.Add);
        Engine.Step(0.1f);
        Assert.Empty(full);

        // The CSJ listener's failure reaches the pending caller once; the controller then forgets it.
        var csj = GameObject.Find(CSJCtrler.NAME_OF_GO_WITH_ANDRIOD_CB);
        csj.SendMessage("AdLoadFailCallBack", "no fill");
        csj.SendMessage("AdLoadFailCallBack", "no fill");
        Assert.Equal(new[] { 2 }, full);
    }

    [Fact]
    public void AfterASceneReloadAnAdStillAnswersOnce()
    {
        Engine.RegisterScene0(() => new GameObject("VideoADHelper").AddComponent<VideoADHelper>());
        Engine.LoadScene0();
        Engine.Frame();
        Engine.LoadScene0(); // the next level: a new helper and controller, the SDK's callback object kept
        Engine.Frame();
        VideoADHelper.instance.PlayRewardVideoAD(results.Add);
        Engine.Step(0.1f);
        Assert.Equal(new[] { 1 }, results);
    }

    [Fact]
    public void WonderAdPlayerShowsSplashBannerAndAds()
    {
        var helper = NewHelper();
        helper.PlayRewardVideoAD(results.Add);
        Engine.Step(0.1f);

        var player = new WonderAdPlayer();
        player.Init(true);
        Assert.True(Called("showSplash"));
        player.ShowBanner();
        Assert.True(UnionSdkUtils.BannerShown);
        player.HideBanner();
        Assert.False(UnionSdkUtils.BannerShown);
        player.ShowRewardAD(1);
        Engine.Step(0.1f);
        Assert.Equal(new[] { 1, 1 }, results);
    }
}
