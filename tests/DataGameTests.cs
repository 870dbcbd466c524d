using System.Collections.Generic;
using UnityEngine;
using UnityStub;
using Xunit;

// Data_Game reads the level list, the box-coin table and the saved progress (job 1's data part).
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
        Assert.Equal("2", d.GetNextLevelName());
        Assert.Equal(1 + 2 * 3 + 1, d.GetCurDisplayLevel());
        Assert.True(d.IsLevelGotKey(9));
        Assert.False(d.IsLevelGotKey(5));

        var coins = new HashSet<int>();
        for (int i = 0; i < 300; i++) coins.Add(d.GetBoxGeneratedCoinNum(2));
        Assert.Equal(new HashSet<int> { 3, 5, 8, 12 }, coins);
        Assert.Equal(3, d.GetBoxGeneratedCoinNum(99999));
    }
}
