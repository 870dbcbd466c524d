/*
 * Decides whether a reward chest can be opened and fills its nine slots with coin amounts and at
 * most one skin. Opening needs at least three keys as reported by Data_Game. GenerateBoxOuput
 * scales a per-level coin average by a multiplier that falls with each chest opened. It then fills
 * slots 0–2, 3–5, 6–7 and 8 in that order with rising skin chances, sharing one flag so a skin is
 * placed only once. GetBoxItem and GetBestRewardsSkinId read the filled slots, so generation has
 * to run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureChestManager
{
    private static TreasureChestManager instance = null;

    /// <summary>
    /// Slot count of every chest; it also sizes outputItems.
    /// </summary>
    public static int MAX_OUTPUT_ITEM_COUNT = 9;

    public enum OUTPUT_TYPE
    {
        NULL = 0,
        COINS = 1,
        SKIN = 2
    }

    /// <summary>
    /// One slot's content; a new instance has type NULL and param 0.
    /// </summary>
    public class BOX_ITEM
    {
        public OUTPUT_TYPE type;
        public int param;  // COINS -- coins count , SKIN -- skin id

        public BOX_ITEM ()
        {
            type = OUTPUT_TYPE.NULL;
        }
    }

    private BOX_ITEM[] outputItems = new BOX_ITEM[MAX_OUTPUT_ITEM_COUNT];

    private TreasureChestManager () { }

    public static TreasureChestManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TreasureChestManager();
        }
        return instance;
    }

    /// <summary>
    /// True once the current key count reaches three.
    /// </summary>
    public bool IsOpenable()
    {
        if (Data_Game.instance.GetCurKeyCount() < 3)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool IsLevelKeyGot (int displayLevelId)
    {
        return Data_Game.instance.IsLevelGotKey(displayLevelId);
    }

    public void SetLevelKeyGot (int displayLevelId)
    {
        Data_Game.instance.SetLevelGotKey(displayLevelId);
    }

    /// <summary>
    /// Calls ShopManager's Init, then lists every shop item id whose unlock condition is the
    /// treasure chest.
    /// </summary>
    private List<int> GetAvailableSkinList()
    {
        List<int> availableSkinLists = new List<int>();
        
        ShopManager.instance.Init();
        Dictionary<int, ShopManager.SHOP_ITEM> dict = ShopManager.instance.GetAllItem();
        foreach (KeyValuePair<int, ShopManager.SHOP_ITEM> p in dict)
        {
            int id = p.Key;
            ShopManager.SHOP_ITEM item = p.Value;
            if (item.unlockCondition == ShopManager.UNLOCK_CONDITION.TREASURE_CHEST_GOT)
            {
                availableSkinLists.Add(id);
            }
        }

        return availableSkinLists;
    }

    /// <summary>
    /// Picks uniformly among chest skins that Data_Game does not report as already got for the
    /// chest. Returns 0 when none remain, and callers treat 0 as no skin.
    /// </summary>
    private int GetOneAvailableSkin()
    {
        List<int> availableSkinLists = GetAvailableSkinList();
        List<int> notGotSkins = new List<int>();

        foreach (int skin in availableSkinLists)
        {
            if (!Data_Game.instance.IsHerosGotForTreasureChest(skin))
            {
                notGotSkins.Add(skin);
            }
        }

        if (notGotSkins.Count == 0)
        {
            return 0;
        }

        int index = UnityEngine.Random.Range(0, notGotSkins.Count);
        return notGotSkins[index];
    }

    /// <summary>
    /// Fills slots minIdx through maxIdx inclusive. Until a skin has been placed anywhere, each
    /// slot first rolls for one, and a skin slot does not count toward coins. The first two coin
    /// slots each get a random 10–45% share of coinsBase, and the third gets what is left:
    /// coinsBase 100 with rolls of 30 and 20 leaves 50. Any amount at or below zero becomes 1.
    /// </summary>
    private void GenerateBoxOuputFor(int coinsBase, float skinProp, int minIdx, int maxIdx, ref bool gotSkin)
    {       
        int remain = coinsBase;
        int count = 0;
        int sum = 0;

        for (int i = minIdx; i <= maxIdx; i++)
        {
            if (!gotSkin)
            {
                float skinRandom = UnityEngine.Random.Range(0.0f, 1.0f);
                // A near-zero probability disables the roll. At 1.0 the roll always passes,
                // because the float range includes its upper end.
                if (Math.Abs(skinProp) > 0.001f && skinRandom <= skinProp)
                {
                    int skinGot = GetOneAvailableSkin();
                    // If no skin is left, the slot falls through to coins.
                    if (skinGot != 0)
                    {
                        BOX_ITEM item = new BOX_ITEM();
                        item.type = OUTPUT_TYPE.SKIN;
                        item.param = skinGot;
                        outputItems[i] = item;
                        gotSkin = true;
                        continue;
                    }
                }
            }
            int itemCount = 0;
            if (count >= 2)
            {
                itemCount = coinsBase - sum;
            }
            else
            {
                itemCount = Mathf.RoundToInt(UnityEngine.Random.Range(0.1f, 0.45f) * coinsBase);
            }
               
            if (itemCount <= 0) {
                itemCount = 1;
            }
            BOX_ITEM itemC = new BOX_ITEM();
            itemC.type = OUTPUT_TYPE.COINS;
            itemC.param = itemCount;
            outputItems[i] = itemC;
            count++;
            sum += itemCount;
        }
    }

    /// <summary>
    /// Coin multipliers indexed by chests opened minus one; openings beyond the end of the table
    /// reuse the last value.
    /// </summary>
    private static float[] M_conf = new float[]
    {
        2.6f, 2.3f, 2f, 1.7f, 1.4f, 1.1f, 1.0f
    };

    private float GetCoinsMValue()
    {
        // The first opening maps to 2.6 and the seventh and later to 1.0. The count is expected to
        // be at least 1.
        int displayTimes = Data_Game.instance.GetCurOpenTreasureChestTimes() - 1;
        if (displayTimes >= M_conf.Length)
        {
            displayTimes = M_conf.Length - 1;
        }

        return M_conf[displayTimes];
    }

    /// <summary>
    /// The average coins per level, from the key-earning totals, sets the scale. For example, 300
    /// coins over 10 levels gives 30, and with M of 2.6 the three groups get 78, 156 and
    /// round(5.98×30)=179 coins.
    /// </summary>
    public void GenerateBoxOuput ()
    {
        float propSkin = 0.4f;

        int avgCoins = Mathf.RoundToInt((float)Data_Game.instance.GetCurCoinsTotalCountForKeysGot() / Data_Game.instance.GetCurLevelTotalCountForKeysGot());
        bool gotSkin = false;

        float M = GetCoinsMValue();

        int coinsSet = Mathf.RoundToInt((1.0f*M) * avgCoins);
        float skinPropSet = propSkin;
        GenerateBoxOuputFor(coinsSet, skinPropSet, 0, 2, ref gotSkin);

        coinsSet = Mathf.RoundToInt((2f*M) * avgCoins);
        skinPropSet = propSkin + 0.17f;
        GenerateBoxOuputFor(coinsSet, skinPropSet, 3, 5, ref gotSkin);

        coinsSet = Mathf.RoundToInt((2.3f*M) * avgCoins);
        // 0.4 plus 0.6 makes the skin roll certain for slots 6 and 7, so a skin is missed there
        // only when none remain.
        skinPropSet = propSkin + 0.6f;
        GenerateBoxOuputFor(coinsSet, skinPropSet, 6, 7, ref gotSkin);

        // Slot 8 reuses the third group's coin base, but being alone it gets only a random 10–45%
        // share of it.
        skinPropSet = 1.0f;
        GenerateBoxOuputFor(coinsSet, skinPropSet, 8, 8, ref gotSkin);
    }

    /// <summary>
    /// Indexes past the end get an empty NULL item.
    /// </summary>
    public BOX_ITEM GetBoxItem(int idx)
    {
        if (idx >= outputItems.Length)
        {
            return new BOX_ITEM();
        }

        return outputItems[idx];
    }

    /// <summary>
    /// Returns the skin placed in the chest if there is one; otherwise returns a random chest skin
    /// from the shop list.
    /// </summary>
    public int GetBestRewardsSkinId()
    {
        foreach (BOX_ITEM item in outputItems)
        {
            if (item.type == OUTPUT_TYPE.SKIN)
            {
                return item.param;
            }
        }

        List<int> availableSkinLists = GetAvailableSkinList();
        int index = UnityEngine.Random.Range(0, availableSkinLists.Count);
        return availableSkinLists[index];
    }
}
