/*
 * Reads level reward amounts from the CSV text asset LevelData/level_rewards into a dictionary
 * keyed by level id. The first line is a header, each later line gives an id and a reward, and
 * GetLevelRewards answers 0 for any level with no entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 存放关卡奖励配置
/// </summary>
public class LevelRewardsData {
    public static LevelRewardsData instance;
    bool inited = false;
    Dictionary<int, int> rewardsItems = new Dictionary<int, int>();

    public LevelRewardsData() {
        // Each construction replaces the static instance.
        instance = this;
    }

    public bool Init() {
        if(inited) {
            return true;
        }
        return LoadCfg();
    }

    bool LoadCfg() {
        string cfgFile = "LevelData/level_rewards";
        TextAsset data = Resources.Load(cfgFile) as TextAsset;
        if(!data) {
            return false;
        }
        char[] splitFlag = { '\r', '\n' };
        // Splitting on both \r and \n with empty entries removed handles either line ending. A
        // missing asset or one holding only a header returns false and leaves inited unset, so the
        // load is tried again later.
        string[] lines = data.text.Split(splitFlag, System.StringSplitOptions.RemoveEmptyEntries);
        if(lines.Length <= 1) {
            return false; // 空文件没有数据
        }
        for(int i = 1; i < lines.Length; i ++) {
            string[] items = lines[i].Split(',');
            if(items.Length < 2) {
                continue; // 异常数据条目，跳过
            }
            // A non-numeric field makes int.Parse throw, and a repeated id makes Add throw.
            int id = int.Parse(items[0]);
            int rewards = int.Parse(items[1]);
            rewardsItems.Add( id , rewards );
        }

        inited = true;
        return true;
    }

    public int GetLevelRewards(int levelId) {
        if(!inited) {
            LoadCfg();
        }

        if(rewardsItems.ContainsKey(levelId)) {
            return rewardsItems[levelId];
        }
        return 0;
    }
}
