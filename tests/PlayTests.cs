/*
 * Each test boots the game from the test's prefs file, starts the level and drives it with swipes,
 * waiting after each until the player is still. It then steps the engine so flying coins and keys
 * land before checking LevelControl's counters, private HUD fields read through GameHost.Get,
 * saved PlayerPrefs and the recorded SDK calls. Play begins a run; Go continues one after extra
 * engine steps.
 */
using System.Linq;
using com.wonder.unionsdk;
using UnityEngine;
using UnityStub;
using UnityEngine.UI;
using Xunit;

// Play (swipes, road dots, coins, keys, power bar) and reaching the end point.
public class PlayTests : GameTest
{
    /// <summary>
    /// Fails the test at once if the level does not start, so later asserts never run against the
    /// home page; with no swipes it just leaves the player at its start cell (1, 0.5, 1).
    /// </summary>
    void Play(params string[] swipes)
    {
        GameHost.Boot(prefsFile);
        Assert.True(GameHost.StartLevel());
        Go(swipes);
    }

    /// <summary>
    /// Each swipe must be accepted and the player must come to rest before the next one, so every
    /// slide starts from the cell where the last one ended.
    /// </summary>
    static void Go(params string[] swipes)
    {
        foreach (var s in swipes)
        {
            Assert.True(GameHost.Swipe(s), "swipe " + s);
            Assert.True(GameHost.WaitStill());
        }
    }

    [Fact]
    public void ASwipeSlidesToTheCellBeforeTheWallCollectingDotsAndCoins()
    {
        Play("right");
        Engine.Step(2f);                                                   // the coin flies to the HUD
        Assert.Equal(new Vector3(5, 0.5f, 1), GameHost.Player.transform.position);
        Assert.Equal(4, LevelControl.instance.curLevelRoadDots);
        Assert.All(new[] { "dot_2_1", "dot_3_1", "dot_4_1", "dot_5_1", "coin_3_1" }, n => Assert.Null(GameObject.Find(n)));
        Assert.NotNull(GameObject.Find("dot_5_2"));
        Assert.Equal(1, LevelControl.instance.curLevelCoins);
        Assert.Equal(1, LevelControl.instance.curRoadDotStarGrade);        // 4/11 >= 0.3
        var hud = UI_HUD.instance;
        var stars = GameHost.Get<Image[]>(hud, "roadDotStars");
        Assert.Same(GameHost.Get<Sprite>(hud, "goldStarSprite"), stars[0].sprite);
        Assert.NotSame(stars[0].sprite, stars[1].sprite);
        Assert.Equal("1", GameHost.Get<Text>(hud, "coinsText").text);
        // With four dots and nothing else adding power, 4 of the 100 points that fill the bar (see
        // the invincibility test) give a fill of 0.04.
        Assert.Equal(0.04f, GameHost.Get<Image>(UI_InGamePage.instance, "powerProgressBarImg").fillAmount, 4);
    }

    [Fact]
    public void ASwipeAgainstAnAdjacentWallDoesNotMove()
    {
        Play();
        // Walls border the start cell below and to the left, so both swipes are refused and the
        // player stays put.
        foreach (var dir in new[] { "down", "left" })
        {
            Assert.False(GameHost.Swipe(dir));
            Assert.Equal(new Vector3(1, 0.5f, 1), GameHost.Player.transform.position);
        }
        Assert.True(GameHost.Swipe("right"));                             // the player still takes a free direction
    }

    [Fact]
    public void AKeyFromAKeyBoxIsKept()
    {
        Play("right", "up", "left");                                       // the end is reached before the key lands
        Engine.Step(3f);                                                   // the key flies to the keys panel
        Assert.Equal(1, Data_Game.instance.GetCurKeyCount());
        Assert.Equal(1, PlayerPrefs.GetInt("KeysCount3", 0));
        Assert.Equal("1;", PlayerPrefs.GetString("LevelAlreadyGotKeyList3", ""));   // filed under the level played
        Assert.True(GameHost.Get<GameObject[]>(UI_HUD.instance, "unlockKeys")[0].activeSelf);
    }

    [Fact]
    public void AFullPowerBarMakesThePlayerInvincibleForEightSeconds()
    {
        Play();
        // 99 points leave the bar one short; the 100th triggers invincibility and empties the bar.
        LevelControl.instance.AddRoadDots(99);
        Assert.False(GameHost.Player.IsInvincible());
        LevelControl.instance.AddRoadDots(1);
        Assert.True(GameHost.Player.IsInvincible());
        Assert.Equal(0, LevelControl.instance.curLevelPowerPoint);
        // Checks at 7.8 s and 8.2 s bracket the eight-second window from both sides.
        Engine.Step(7.8f);
        Assert.True(GameHost.Player.IsInvincible());
        Engine.Step(0.4f);
        Assert.False(GameHost.Player.IsInvincible());
    }

    [Fact]
    public void ReachingTheEndPointSavesProgressAndShowsTheLevelCompletePage()
    {
        Play("right");
        Engine.Step(2f);                                                   // the coin reaches the HUD before the end
        Go("up", "left");
        Engine.Step(4f);
        Assert.True(GameHost.Player.IsReachToEndPoint());
        Assert.Equal(1, PlayerPrefs.GetInt("Level3", 0));                 // the next level
        // All 11 of the level's dots, the same total the star grade was measured against.
        Assert.Equal(11, PlayerPrefs.GetInt("RoadDots3", 0));
        Assert.True(GameHost.PageShown("NextLevelPage"));
        Assert.Equal(1, GameHost.Get<int>(UI_NextLevelPage.instance, "curCoins"));  // the level's coins, added on collect
        Assert.DoesNotContain(UnionSdkUtils.Calls, c => c[0] == "showInterstitial");   // display level 1 is odd
    }

    [Fact]
    public void AnEvenDisplayLevelPlaysTheFullScreenAdBeforeCompleting()
    {
        // Saved level index 1 builds level 2's file, whose route differs from level 1's, and is
        // display level 2.
        PlayerPrefs.SetInt("Level3", 1);
        Play("up", "right", "down");
        Engine.Step(4f);
        Assert.Single(UnionSdkUtils.Calls, c => c[0] == "showInterstitial");
        Assert.Equal(2, PlayerPrefs.GetInt("Level3", 0));
        Assert.True(GameHost.PageShown("NextLevelPage"));
    }
}
