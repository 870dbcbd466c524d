/*
 * Boots the game scene from preset prefs, plays or shows pages, and checks what the level
 * complete, new skin, level select, HUD and settings pages show and save. Each test starts with
 * Boot, which writes the given key=value prefs and boots on the inherited prefsFile, then reads
 * page fields by name and checks PlayerPrefs and Data_Game for what was stored. Page transitions
 * are waited on with Engine.Step, and scene reloads with GameHost.WaitBuilt before any new page
 * instance is used.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// Level complete, level select, new skin and settings through the booted scene, and the rules they rest on.
public class PageTests : GameTest
{
    /// <summary>
    /// Fails with the button's name if Press reports the button did not take it.
    /// </summary>
    internal static void Press(Button b) => Assert.True(b.Press(), b.name + " did not take the press");
    internal static bool Shown(GameObject g) => g.activeInHierarchy;
    /// <summary>
    /// The model's name serves as the skin id.
    /// </summary>
    internal static string Skin(GameObject player) => player.transform.Find("player").GetChild(0).name;   // the model under the player

    void Boot(params string[] prefs) { Prefs(prefs); GameHost.Boot(prefsFile); }

    // Level 1 from the home page's slide to its end point (LevelData/1: right, up, left).
    static void PlayLevel1()
    {
        // Each swipe waits until the player is still; the last 6 s let the end of the level bring
        // up its page.
        Assert.True(GameHost.StartLevel());
        foreach (var s in new[] { "right", "up", "left" }) { GameHost.Swipe(s); GameHost.WaitStill(); }
        Engine.Step(6f);
    }

    static UI_NextLevelPage Next => UI_NextLevelPage.instance;
    static bool NextShown => Shown(F<GameObject>(Next, "NextLevelPage"));
    static bool SelectShown => Shown(F<GameObject>(UI_SelectLevelPage.instance, "SelectLevelPage"));

    [Fact]
    public void LevelCompletePageShowsDotProgressAndCollectLeadsToLevelSelect()
    {
        Boot("Coins3=5");
        Assert.False(NextShown);
        PlayLevel1();
        var lc = LevelControl.instance;
        // Levels give whole dots; 15 is the reward the level's coins are shown together with.
        int dots = lc.curLevelRoadDots, coins = lc.curLevelCoins, extra = 15;   // level_rewards: display level 1 gives 15
        // Fewer than 20 dots keep the page in collect mode rather than get-it mode.
        Assert.True(dots > 0 && dots < 20);
        Assert.True(NextShown);
        Assert.True(Shown(F<RectTransform>(Next, "roadDotCollectPanelRT").gameObject));
        Assert.False(Shown(F<RectTransform>(Next, "normalPanelRT").gameObject));
        // Skin 4 needs 20 dots: the bar shows this level's share of them, the stars the grade, the coins the level's plus its reward.
        Assert.Equal(dots * 100 / 20 + "%", F<Text>(Next, "progressText").text);
        Assert.Equal(dots / 20f, F<Image>(Next, "progressImg").fillAmount, 3);
        var gold = F<Sprite>(Next, "goldStarSprite");
        Assert.Equal(lc.curRoadDotStarGrade, F<Image[]>(Next, "starGradeImageSlots").Count(i => i.sprite == gold));
        Assert.Equal("+" + (coins + extra), F<Text>(Next, "rdCollectionPanelCurAddCoinsText").text);
        Assert.False(Shown(F<Button>(Next, "getItButton").gameObject));

        Press(F<Button>(Next, "collectButton"));
        Assert.False(F<Button>(Next, "collectButton").Press());   // a second tap adds nothing
        // The 5 preset coins plus the level's and the reward; the dots go into the collected
        // count, and RoadDots3 ends at 0.
        Assert.Equal(5 + coins + extra, PlayerPrefs.GetInt("Coins3"));
        Assert.Equal(dots, PlayerPrefs.GetInt("CurCollectedRoadDots3"));
        Assert.Equal(0, PlayerPrefs.GetInt("RoadDots3"));
        Engine.Step(2f);
        Assert.False(NextShown);
        Assert.True(SelectShown);
    }

    [Fact]
    public void ReachingTheDotGoalGetItUnlocksTheSkin()
    {
        // Being one dot short means any dots from level 1 reach the goal of 20.
        Boot("CurCollectedRoadDots3=19");
        PlayLevel1();
        int dots = LevelControl.instance.curLevelRoadDots, coins = LevelControl.instance.curLevelCoins;
        Assert.Equal("100%", F<Text>(Next, "progressText").text);
        Assert.False(Shown(F<Button>(Next, "collectButton").gameObject));

        Press(F<Button>(Next, "getItButton"));
        Assert.False(F<Button>(Next, "getItButton").Press());
        Assert.Equal(4, Data_Game.instance.curUsedPlayerId);
        Assert.True(Data_Game.instance.IsHeroUnlocked(4));
        Assert.Equal(ShopManager.SHOP_ITEM_STATUS.USED, ShopManager.instance.GetStatus(4));
        Assert.Equal(coins + 15, Data_Game.instance.Coins);      // the level's coins and its reward, as shown
        // For example 7 dots: one completes the goal and 6 carry over, while the collected count
        // goes back to 0.
        Assert.Equal(dots - 1, Data_Game.instance.RoadDots);    // one dot was left to reach 20; the rest carry on
        Assert.Equal(0, Data_Game.instance.curCollectedRoadDots);
        Engine.Step(2f);
        Assert.True(SelectShown);
    }

    // Every dot skin got: the page opens in its normal mode, shows and saves the level's coins, then comes the level select page.
    [Fact]
    public void NormalModeAddsTheLevelsCoinsAndLeadsToLevelSelect()
    {
        // Skin 4 already owned puts the page in normal mode, where coins are saved without any
        // press.
        Boot("Coins3=10", "HerosUnlockList3=4;");
        PlayLevel1();
        int coins = LevelControl.instance.curLevelCoins;
        Assert.True(Shown(F<RectTransform>(Next, "normalPanelRT").gameObject));
        Assert.Equal(coins.ToString(), F<Text>(Next, "curCoinsText").text);
        Assert.Equal(10 + coins, PlayerPrefs.GetInt("Coins3"));
        Assert.False(Shown(F<Button>(Next, "openBoxButton").gameObject));
        Assert.False(Shown(F<GameObject>(UI_HeroUnlockPage.instance, "page")));
        Assert.True(SelectShown);
    }

    [Fact]
    public void NewSkinTipShowsTheSkinAndOkMakesItTheSkinInUse()
    {
        // Skin 4 is owned, so the next tip shown is for skin 2, which costs 50 of the 60 coins.
        Boot("Coins3=60", "HerosUnlockList3=4;");
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.LEVEL_COMPLETED);
        var hero = UI_HeroUnlockPage.instance;
        Assert.True(Shown(F<GameObject>(hero, "page")));
        Assert.Equal(2, F<int>(hero, "curUnlockId"));
        Assert.Equal("50 Coins Required to Unlock", F<Text>(hero, "unlockCondText").text);
        Assert.Equal("Coins Addition 10%", F<Text>(hero, "unlockBounsText").text);
        Assert.True(F<GameObject[]>(hero, "mode_0_objects").All(Shown));
        Assert.Equal("skin2", Skin(F<GameObject>(hero, "curShowHero")));
        // The tip is marked as shown as soon as it opens, before any press.
        Assert.True(Data_Game.instance.IsHeroAlreadyShowUnlockTip(2));

        Press(F<Button>(hero, "newItemUnlockPanelOkButton"));
        Assert.True(Shown(F<GameObject>(hero, "unlockSucceedTip")));
        Assert.Equal(2, PlayerPrefs.GetInt("CurUsedPlayerId3"));
        Assert.Equal(10, Data_Game.instance.Coins);              // a coin skin is paid for when taken
        // 0.4 s brings the reload of scene 0, after which the page instance is a new one.
        Engine.Step(0.4f);
        Assert.True(GameHost.WaitBuilt());
        Assert.NotSame(hero, UI_HeroUnlockPage.instance);          // scene 0 reloaded with the new skin
        Assert.Equal("skin2", Skin(GameHost.Player.gameObject));
    }

    [Fact]
    public void LevelSelectStartReloadsSceneWithNextLevel()
    {
        // One level done leaves one chapter item, with its cursor on index 1, the next level.
        Boot("Level3=1");                                         // level 1 done
        var select = UI_SelectLevelPage.instance;
        // With reload asked, start reloads the scene rather than starting in place.
        select.SetReloadSceneWhenStart(true);
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.SELECT_LEVEL);
        var items = F<GameObject>(select, "chaptersContent").GetComponentsInChildren<ChapterItem>();
        var cur = Assert.Single(items);
        Assert.True(Shown(F<Image[]>(cur, "progressbar_cursorMark_array")[1].gameObject));

        Press(F<Button>(cur, "startButton"));
        Assert.False(SelectShown);
        Assert.True(GameHost.WaitBuilt());
        Assert.NotSame(select, UI_SelectLevelPage.instance);
        Assert.Equal(2, LevelControl.instance.curDisplayLevel);
    }

    [Fact]
    public void ChaptersShowDoneCurrentOrLockedAndStartInPlace()
    {
        // Two chapters: the first done with every level background set complete, the second
        // current.
        Boot("Level3=2", "Round3=4");                             // display level 15: chapter 0 done, 4 levels of chapter 1 done
        var select = UI_SelectLevelPage.instance;
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.SELECT_LEVEL);
        var items = F<GameObject>(select, "chaptersContent").GetComponentsInChildren<ChapterItem>();
        Assert.Equal(2, items.Length);
        var done = items[0];
        Assert.True(Shown(F<Image>(done, "completedMark").gameObject));
        Assert.False(Shown(F<Button>(done, "startButton").gameObject));
        Assert.All(F<Image[]>(done, "progressBar_levelBK_array"), i => Assert.Same(F<Sprite>(done, "completedLevel_bk"), i.sprite));

        var cur = items[1];
        Assert.Equal("第二章", F<Text>(cur, "titleBar_text").text);
        Assert.False(Shown(F<Image>(cur, "completedMark").gameObject));
        var dots = F<Image[]>(cur, "progressBar_levelBK_array");
        // Four finished levels show completed backgrounds and the cursor on the fifth, index 4.
        Assert.Equal(new[] { true, true, true, true, false }, dots.Take(5).Select(i => i.sprite == F<Sprite>(cur, "completedLevel_bk")).ToArray());
        Assert.Equal(new[] { 4 }, F<Image[]>(cur, "progressbar_cursorMark_array").Select((m, i) => (m, i)).Where(x => Shown(x.m.gameObject)).Select(x => x.i).ToArray());

        // A later chapter (only with more than 10 levels per round) is locked until its first level.
        var later = UnityEngine.Object.Instantiate(F<ChapterItem>(select, "chapterItemPrefab"));
        // Built by hand from the prefab, as this save has no third chapter.
        later.Init(2, 1, 4, 10);
        Assert.True(F<Image>(later, "lockedMaskBar").gameObject.activeSelf);
        Assert.False(F<Button>(later, "startButton").gameObject.activeSelf);
        Assert.Equal("21关解锁", F<Text>(later, "lockedMask_text").text);

        // Shown from the home page (no reload asked), the start button starts the level already built.
        Press(F<Button>(cur, "startButton"));
        Assert.False(SelectShown);
        Assert.Same(select, UI_SelectLevelPage.instance);
        Assert.True(GameHost.Player.gameStarted);
    }

    [Fact]
    public void HudShownWhileItsHideIsRunningStaysShown()
    {
        Boot();
        var hud = UI_HUD.instance;
        // Showing again 0.3 s into the hide must win over the rest of the hide.
        hud.HideHUD();
        Engine.Step(0.3f);
        hud.ShowHUD();
        Engine.Step(1.5f);
        Assert.True(Shown(F<GameObject>(hud, "HudPage")));
    }

    [Fact]
    public void SoundAndVibrationSwitchAreSavedAndHonoured()
    {
        // Opens the options panel and flips both switches.
        void SwitchBoth()
        {
            var hud = UI_HUD.instance;
            Press(F<Button>(hud, "OptionsButton"));
            Assert.True(Shown(F<GameObject>(hud, "OptionsPanel")));
            Press(F<Button>(hud, "SoundButton"));
            Press(F<Button>(hud, "VibrateButton"));
        }
        Boot();
        SwitchBoth();
        // Both start on, so one flip saves 0 for each.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("SoundOn"), PlayerPrefs.GetInt("VibrateOn")));

        // First pass checks the switches off after a reboot, then turns them back on; second pass
        // checks them on.
        foreach (var on in new[] { false, true })
        {
            Boot();                                               // the saved switches come back
            Assert.Equal(!on, F<GameObject>(UI_HUD.instance, "SoundOffMark").activeSelf);
            Assert.Equal(!on, F<GameObject>(UI_HUD.instance, "VibrateOffMark").activeSelf);
            var sfx = F<AudioSource>(AudioManager.instance, "sfxAudioSource");
            // Cleared so any sound the swipe plays shows as a non-null value.
            sfx.lastPlayed = null;
            int vibrations = Handheld.vibrations;
            Assert.True(GameHost.StartLevel()); GameHost.Swipe("right"); GameHost.WaitStill();
            Assert.Equal(on, sfx.lastPlayed != null);              // the player's moving and stopping sounds
            Assert.Equal(on, Handheld.vibrations > vibrations);    // the player stopping vibrates
            if (!on) { Boot(); SwitchBoth(); }
        }
    }
}
