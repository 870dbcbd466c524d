/*
 * These tests check Data_Game after it starts in a scene: its level list, box-coin draws and saved
 * progress. They also check that its reset survives the next save, and that LevelRewardsData reads
 * a CSV with line-feed-only endings. Start adds the component and runs one frame so that
 * Unity-style Start runs.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStub;
using Xunit;

// Data_Game reads the level list, the box-coin table and the saved progress.
public class DataGameTests : GameTest
{
    static Data_Game Start()
    {
        var d = Engine.AddSceneComponent<Data_Game>(new GameObject("Data_Game"));
        Engine.Frame();
        return d;
    }

    [Fact]
    public void Data_Game_reads_levels_box_coins_and_saved_progress()
    {
        PlayerPrefs.SetInt("Level3", 1);
        PlayerPrefs.SetInt("Coins3", 150);
        PlayerPrefs.SetInt("Round3", 2);
        PlayerPrefs.SetInt("KeysCount3", 2);
        PlayerPrefs.SetString("LevelAlreadyGotKeyList3", "4;9;");
        var d = Start();

        Assert.Equal(new[] { 1, 2, 3 }, d.levelList);
        Assert.Equal((1, 150, 2), (d.Level, d.GetCoins(), d.GetCurKeyCount()));
        // The saved level index 1 in the list {1, 2, 3} gives "2" as the next level name.
        Assert.Equal("2", d.GetNextLevelName());
        // Round 2 of a three-level list, plus index 1, plus 1, gives display level 8.
        Assert.Equal(1 + 2 * 3 + 1, d.GetCurDisplayLevel());
        Assert.True(d.IsLevelGotKey(9));
        Assert.False(d.IsLevelGotKey(5));

        var coins = new HashSet<int>();
        // 300 draws for group 2 should hit each of the four values and nothing else. An unknown
        // group gives 3.
        for (int i = 0; i < 300; i++) coins.Add(d.GetBoxGeneratedCoinNum(2));
        Assert.Equal(new HashSet<int> { 3, 5, 8, 12 }, coins);
        Assert.Equal(3, d.GetBoxGeneratedCoinNum(99999));
    }

    [Fact]
    public void ResetData_is_not_undone_by_the_next_save()
    {
        // The saved values are set as if in mid progress, including IsKeysGotFull3=1. After
        // ResetData and SaveData, the counters must read zero, the opening count 1, and the lists
        // empty.
        Prefs("KeysCount3=3", "IsKeysGotFull3=1", "CurOpenTreasureChestTimes3=4", "CurCoinsTotalCountForKeysGot3=90", "CurLevelTotalCountForKeysGot3=3",
            "LevelAlreadyGotKeyList3=1;2;", "HerosShowedNewUnlockList3=2;", "CurGotHerosListForTreasureChest3=5;");
        var d = Start();
        d.ResetData();
        d.SaveData();
        Assert.Equal((0, 1, 0, 0), (PlayerPrefs.GetInt("KeysCount3"), PlayerPrefs.GetInt("CurOpenTreasureChestTimes3"),
            PlayerPrefs.GetInt("CurCoinsTotalCountForKeysGot3"), PlayerPrefs.GetInt("CurLevelTotalCountForKeysGot3")));
        Assert.Equal(("", "", ""), (PlayerPrefs.GetString("LevelAlreadyGotKeyList3"), PlayerPrefs.GetString("HerosShowedNewUnlockList3"),
            PlayerPrefs.GetString("CurGotHerosListForTreasureChest3")));
        d.AddKey(1);
        d.AddCurCoinsTotalCountForKeysGot(10);
        Assert.Equal(10, d.GetCurCoinsTotalCountForKeysGot());    // no longer held as full
    }

    [Fact]
    public void Level_rewards_are_read_from_a_file_with_line_feeds_only()
    {
        var file = Path.Combine(Application.dataPath, "Resources", "LevelData", "level_rewards.csv");
        var shipped = File.ReadAllText(file);
        try
        {
            // The shipped CSV is rewritten with LF endings only for this check. The finally block
            // restores it even when the assertion fails, so later tests read the original file.
            File.WriteAllText(file, shipped.Replace("\r\n", "\n"));
            Assert.Equal(20, new LevelRewardsData().GetLevelRewards(2));
        }
        finally { File.WriteAllText(file, shipped); }
    }
}
