/*
 * These tests check TreasureChestManager's nine-cell chest and the chest page built on it. Data
 * writes saved values before Data_Game.Init reads them, and Fill generates a chest and reads cells
 * 0 to 8. OpenChest boots the game with three keys, shows the level-complete page and presses its
 * chest button. The page tests press buttons and step engine time so that openings, coin crediting
 * and ad replies finish. They then check keys, coins and skins through Data_Game, and private page
 * fields through F.
 */
using System.Linq;
using com.wonder.unionsdk;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using Box = TreasureChestManager.BOX_ITEM;
using OUT = TreasureChestManager.OUTPUT_TYPE;

// The treasure chest and the rules it rests on.
public class ChestTests : GameTest
{
    // Data_Game as the scene makes it, from the saved values given as "key=value" pairs.
    static Data_Game Data(params string[] prefs)
    {
        Prefs(prefs);
        var dg = new GameObject("Data_Game").AddComponent<Data_Game>();
        dg.Init();
        return dg;
    }

    static Box[] Fill()
    {
        var m = TreasureChestManager.GetInstance();
        m.GenerateBoxOuput();
        return Enumerable.Range(0, 9).Select(m.GetBoxItem).ToArray();
    }

    [Fact]
    public void CoinsSplitByGroupWithMultiplierFallingPerOpening()
    {
        // 300 coins over 10 levels: 30 a level. The only chest skin (5) is already won, so all nine cells hold coins.
        var dg = Data("KeysCount3=3", "CurCoinsTotalCountForKeysGot3=300", "CurLevelTotalCountForKeysGot3=10", "CurGotHerosListForTreasureChest3=5;");
        Assert.True(TreasureChestManager.GetInstance().IsOpenable());
        foreach (var (times, m) in new[] { (1, 2.6f), (4, 1.7f), (12, 1.0f) })
        {
            dg.SetCurOpenTreasureChestTimes(times);
            var b = Fill();
            Assert.All(b, x => Assert.Equal(OUT.COINS, x.type));
            Assert.Equal(Mathf.RoundToInt(m * 30), b.Take(3).Sum(x => x.param));
            Assert.Equal(Mathf.RoundToInt(2 * m * 30), b.Skip(3).Take(3).Sum(x => x.param));
            int baseLast = Mathf.RoundToInt(2.3f * m * 30);
            Assert.All(b.Skip(6), x => Assert.InRange(x.param, Mathf.RoundToInt(0.1f * baseLast), Mathf.RoundToInt(0.45f * baseLast)));
        }
        // Three keys make the chest openable. With one taken away, two are left and it is not.
        dg.ReduceKey(1);
        Assert.False(TreasureChestManager.GetInstance().IsOpenable());
    }

    [Fact]
    public void ChestHoldsExactlyOneSkinWhileOneIsLeft()
    {
        // No chest skin has been won yet. Seeding Random makes each of the 20 fills repeatable,
        // and every seed must give exactly one skin cell, id 5, never in the last cell.
        Data("KeysCount3=3", "CurCoinsTotalCountForKeysGot3=100", "CurLevelTotalCountForKeysGot3=4");
        for (int seed = 0; seed < 20; seed++)
        {
            Random.Seed(seed);
            var b = Fill();
            var skins = b.Where(x => x.type == OUT.SKIN).ToArray();
            Assert.Single(skins);
            Assert.Equal(5, skins[0].param);
            Assert.True(b[8].type == OUT.COINS);
            Assert.Equal(5, TreasureChestManager.GetInstance().GetBestRewardsSkinId());
        }
    }

    /// <summary>
    /// activeInHierarchy is used, so a field whose parent is hidden counts as not shown.
    /// </summary>
    static bool Shown(object page, string field) => F<GameObject>(page, field).activeInHierarchy;

    // Three keys after a level: the level-complete page's chest button opens the chest page.
    UI_TreasureChestPage OpenChest(params string[] prefs)
    {
        Prefs("KeysCount3=3", "CurCoinsTotalCountForKeysGot3=30", "CurLevelTotalCountForKeysGot3=1", "HerosUnlockList3=4;");
        // The caller's pairs are written after the defaults, so they override a default with the
        // same key.
        Prefs(prefs);
        GameHost.Boot(prefsFile);
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.LEVEL_COMPLETED);
        Engine.Step(1f);
        var chest = UI_TreasureChestPage.instance;
        Assert.False(Shown(chest, "page"));
        PageTests.Press(F<Button>(UI_NextLevelPage.instance, "openBoxButton"));
        Assert.True(Shown(chest, "page"));
        return chest;
    }

    [Fact]
    public void EachKeyOpensACellAndTheVideoGivesThreeKeysTwice()
    {
        var chest = OpenChest();
        var cells = F<Button[]>(chest, "cellButtons");
        var hero = UI_HeroUnlockPage.instance;
        int coins = 0;
        for (int i = 0; i < 9; i++)
        {
            // Each key opens one cell, so the three keys run out after cells 0–2 and 3–5. Before
            // cells 3 and 6, the video button adds three more.
            if (i > 0 && i % 3 == 0)
            {
                Assert.True(Shown(chest, "bottomOperationPanel"));
                PageTests.Press(F<Button>(chest, "videoADButton"));
                Engine.Step(0.1f);                                   // the ad answers on the next frame
                Assert.True(Shown(chest, "keysPanel"));
            }
            PageTests.Press(cells[i]);
            Engine.Step(0.6f);
            Assert.False(cells[i].enabled);
            var box = TreasureChestManager.GetInstance().GetBoxItem(i);
            if (box.type == OUT.COINS) { coins += box.param; continue; }
            // The skin cell shows the new skin; taking it plays the video, which gives 100 coins.
            Assert.True(Shown(hero, "page"));
            Assert.Equal(box.param, F<int>(hero, "curUnlockId"));
            PageTests.Press(F<Button>(hero, "newItemUnlockPanelOkButton"));
            coins += 100;
        }
        Assert.Equal(0, Data_Game.instance.GetCurKeyCount());
        // Coins are credited after the opening animation, so the total is compared only after
        // three more seconds.
        Engine.Step(3f);
        Assert.Equal(coins, Data_Game.instance.Coins);
        Assert.Equal(5, Data_Game.instance.curUsedPlayerId);
        Assert.True(Data_Game.instance.IsHerosGotForTreasureChest(5));
        // By the end, after two videos, the video button is hidden.
        Assert.False(F<Button>(chest, "videoADButton").gameObject.activeSelf);
        PageTests.Press(F<Button>(chest, "returnButton"));
        Assert.True(Shown(UI_SelectLevelPage.instance, "SelectLevelPage"));
    }

    [Fact]
    public void AChestShownAgainOpensItsOwnFirstBox()
    {
        var chest = OpenChest("CurGotHerosListForTreasureChest3=5;");   // coins in every cell
        var cells = F<Button[]>(chest, "cellButtons");
        // These three openings use up the page's keys. The test then adds three keys and 30
        // counted coins and shows the chest page again, which makes a new chest.
        for (int i = 0; i < 3; i++) { PageTests.Press(cells[i]); Engine.Step(0.6f); }
        Engine.Step(3f);
        Data_Game.instance.AddKey(3);
        Data_Game.instance.AddCurCoinsTotalCountForKeysGot(30);
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.CHEST_BOX);
        // first is read from the new chest. The coin total must rise by exactly that amount, which
        // shows the page opens its own current first box and not the earlier one.
        int coins = Data_Game.instance.Coins, first = TreasureChestManager.GetInstance().GetBoxItem(0).param;
        Assert.True(first > 0);
        PageTests.Press(cells[0]);
        Engine.Step(3.6f);
        Assert.Equal(coins + first, Data_Game.instance.Coins);
    }

    [Fact]
    public void CellClickedWithNoKeyLeftStaysShutAndAFailedVideoLeaves()
    {
        var chest = OpenChest();
        var cells = F<Button[]>(chest, "cellButtons");
        for (int i = 0; i < 3; i++) { PageTests.Press(cells[i]); Engine.Step(0.6f); }
        Engine.Step(3f);
        int coins = Data_Game.instance.Coins;
        var sprite = cells[3].image.sprite;
        // With no key left, the press changes nothing: the cell stays enabled, its sprite stays
        // the same, and the coins stay the same.
        PageTests.Press(cells[3]);
        Engine.Step(3f);
        Assert.True(cells[3].enabled);
        Assert.Same(sprite, cells[3].image.sprite);
        Assert.Equal(coins, Data_Game.instance.Coins);

        // With the ad made to fail, the page shows its message tip instead of the keys panel.
        // After one second it goes on to the level select page.
        UnionSdkUtils.Fail = true;
        PageTests.Press(F<Button>(chest, "videoADButton"));
        Engine.Step(0.1f);
        Assert.True(F<Text>(chest, "msgTip").gameObject.activeSelf);
        Assert.False(Shown(chest, "keysPanel"));
        Engine.Step(1f);
        Assert.True(Shown(UI_SelectLevelPage.instance, "SelectLevelPage"));
    }
}
