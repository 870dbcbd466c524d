/*
 * Loads shop item definitions from the CSV text resource LevelData/shop into a dictionary keyed by
 * item id, and works out each item's status from player progress in Data_Game. Init must succeed
 * before any query returns data, and Data_Game must already be loaded, because statuses are
 * computed once at load time. After that, status changes only through SetCurUse, which spends
 * coins, records the unlock and the selection in Data_Game and saves. The other public methods
 * read the dictionary to build description text and unlock tips, and the constructor sets the
 * static instance to the newest object.
 */
using System.Collections.Generic;
using UnityEngine;




public class ShopManager
{
    public enum ATTRIBUTE{
        NONE,
        COIN_ADDITION = 2,
    }
    public enum SHOP_ITEM_STATUS
    {
        UNKNOWN = 0,
        USED = 1, // which has been used
        LOCKED = 2, // which should be paid for unlock
        UNLOCKED = 3, // which can be choosed to be used
    }
    public enum UNLOCK_CONDITION
    {
        /// <summary>
        /// DEFAULT and NONE share the value 0, so every comparison against DEFAULT also matches
        /// NONE.
        /// </summary>
        DEFAULT = 0, // default
        NONE = 0, // no condition, same as DEFAULT: the default skin is listed with the coin skins
        COIN_QUANTITY = 1, // coin quantity, spend {} coins
        COMPLETED_LEVEL = 2, // Complete the designated level, √
        LOGIN_DAYS = 3, // Continuous login for a few days  √
        TREASURE_CHEST_GOT = 4, // gain from the treasure chest √
        ROAD_DOT_QUANTITY = 5, // Automatically unlock when the number of collected dot meets the requirements 
    }

    public class SHOP_ITEM
    {
        public int id;
        public SHOP_ITEM_STATUS status;
        public UNLOCK_CONDITION unlockCondition;
        /// <summary>
        /// Meaning depends on unlockCondition: coin cost, level number, day count or dot count; it
        /// is cast to int wherever it is compared or shown.
        /// </summary>
        public float unlockConditionParam; // such as 1000 coins
        public ATTRIBUTE attribute;
        /// <summary>
        /// For COIN_ADDITION this is a percentage, shown as such by GetMainDesc.
        /// </summary>
        public float attributeParam;
        public bool isAlreadyPayForUnlock;

        public SHOP_ITEM()
        {
            id = 0;
            status = SHOP_ITEM_STATUS.UNKNOWN;
            unlockCondition = UNLOCK_CONDITION.DEFAULT;
            unlockConditionParam = 0;
            attribute = ATTRIBUTE.NONE;
            attributeParam = 0;
            isAlreadyPayForUnlock = false;
        }
    }

    public static ShopManager instance;
    /// <summary>
    /// Set only after a successful load, so a failed Init can be retried.
    /// </summary>
    bool inited = false;

    Dictionary<int, SHOP_ITEM> shopItems = new Dictionary<int, SHOP_ITEM>();
   

    public ShopManager()
    {
        instance = this;
    }

    public bool Init(){
        if (inited)
        {
            return true;
        }

        return LoadCfg();
    }

    /// <summary>
    /// Checked in order of precedence: the item in use is USED, an already paid item is UNLOCKED,
    /// and otherwise the unlock condition decides. Example: a COIN_QUANTITY item costing 1000 is
    /// UNLOCKED with 1200 coins and LOCKED with 800, so for coin items UNLOCKED means affordable,
    /// not owned.
    /// </summary>
    SHOP_ITEM_STATUS GetItemStatus(SHOP_ITEM shopItem){
        if (shopItem.id == Data_Game.instance.curUsedPlayerId)
        {
            return SHOP_ITEM_STATUS.USED;
        }
        if (shopItem.isAlreadyPayForUnlock)
        {
            return SHOP_ITEM_STATUS.UNLOCKED;
        }

        if(shopItem.unlockCondition == UNLOCK_CONDITION.COIN_QUANTITY){
            if(Data_Game.instance.Coins >= (int)shopItem.unlockConditionParam){
                return SHOP_ITEM_STATUS.UNLOCKED;
            }
            return SHOP_ITEM_STATUS.LOCKED;
        }else if (shopItem.unlockCondition == UNLOCK_CONDITION.COMPLETED_LEVEL)
        {
            if(Data_Game.instance.GetCurDisplayLevel() >= (int)shopItem.unlockConditionParam){
                return SHOP_ITEM_STATUS.UNLOCKED;
            }
            return SHOP_ITEM_STATUS.LOCKED;
        }else if(shopItem.unlockCondition == UNLOCK_CONDITION.LOGIN_DAYS){
            if(Data_Game.instance.curUninterruptedPlayDays >= (int)shopItem.unlockConditionParam){
                return SHOP_ITEM_STATUS.UNLOCKED;
            }

            return SHOP_ITEM_STATUS.LOCKED;
        }else if (shopItem.unlockCondition == UNLOCK_CONDITION.TREASURE_CHEST_GOT)
        {
            if(Data_Game.instance.IsHerosGotForTreasureChest(shopItem.id)){
                return SHOP_ITEM_STATUS.UNLOCKED;
            }
            return SHOP_ITEM_STATUS.LOCKED;
        }
        else if (shopItem.unlockCondition == UNLOCK_CONDITION.DEFAULT)
        {
            return SHOP_ITEM_STATUS.UNLOCKED;
        }else if(shopItem.unlockCondition == UNLOCK_CONDITION.ROAD_DOT_QUANTITY){
            if(Data_Game.instance.IsHeroUnlocked(shopItem.id)){
                return SHOP_ITEM_STATUS.UNLOCKED;
            }
            return SHOP_ITEM_STATUS.LOCKED;
        }


        // Reached only for a condition value that has no branch above.
        return SHOP_ITEM_STATUS.UNKNOWN;
    }

    bool LoadCfg(){
        TextAsset ta = Resources.Load("LevelData/shop") as TextAsset;
        if(!ta){
            return false;
        }

        // Rows are split on carriage return only, so with CRLF line endings each later row starts
        // with a newline; int.Parse accepts that as leading white space.
        char[] delimiterChars = { '\r' };
        string[] rows = ta.text.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

        // A file with only the header row counts as a failed load.
        if(rows.Length <= 1){
            return false;
        }


        // Row 0 is the header; rows with fewer than 7 fields are skipped, and fields 1 and 6 are
        // not read.
        for (int i = 1; i < rows.Length; i++ )
        {
            string[] fields = rows[i].Split(',');
            if (fields.Length < 7)
            {
                continue;
            }


            SHOP_ITEM e = new SHOP_ITEM();
            e.id = int.Parse(fields[0]);
            e.unlockCondition = (UNLOCK_CONDITION)int.Parse(fields[2]);
            e.unlockConditionParam = float.Parse(fields[3]);
            e.attribute = (ATTRIBUTE)int.Parse(fields[4]);
            e.attributeParam = float.Parse(fields[5]);

            // An unlock already stored in Data_Game counts as paid.
            e.isAlreadyPayForUnlock = Data_Game.instance.IsHeroUnlocked(e.id);

            if(e.unlockCondition == UNLOCK_CONDITION.DEFAULT){
                // Default and NONE items are treated as paid, so they never cost anything and show
                // no condition text.
                e.isAlreadyPayForUnlock = true;
            }

            e.status = GetItemStatus(e);

            // A duplicate id in the file makes Dictionary.Add throw, which aborts the load before
            // inited is set.
            shopItems.Add(e.id, e);
        }

        inited = true;
        return true;
    }

    /// <summary>
    /// Returns the shared stored object, so changes made by the caller affect the shop state.
    /// </summary>
    public SHOP_ITEM GetInfo(int id){
        if(shopItems.ContainsKey(id)){
            return shopItems[id];
        }
        return null;
    }

    public SHOP_ITEM_STATUS GetStatus(int id){
        if(shopItems.ContainsKey(id)){
            return shopItems[id].status;
        }
        return SHOP_ITEM_STATUS.UNKNOWN;
    }

    /// <summary>
    /// Example: attributeParam 15.7 with COIN_ADDITION gives "Coins Addition 15%"; any other
    /// attribute or an unknown id gives an empty string.
    /// </summary>
    public string GetMainDesc(int id){
        string retVal = "";
        if(shopItems.ContainsKey(id)){
            SHOP_ITEM item = shopItems[id];
            if(item.attribute == ATTRIBUTE.COIN_ADDITION){
                retVal = "Coins Addition ";
                retVal += (int)item.attributeParam;
                retVal += "%";
            }
        }
        return retVal;
    }

    /// <summary>
    /// Returns an empty string for paid items, unknown ids and conditions without a branch.
    /// Example: a 1000-coin item with 350 coins in hand gives "1000 Coins Required to
    /// Unlock(350/1000)", or the text without the bracket when withCurValues is false.
    /// </summary>
    public string GetConditionDesc(int id, bool withCurValues = true){
        string retVal = "";
        if(shopItems.ContainsKey(id)){
            SHOP_ITEM item = shopItems[id];
            if(item.isAlreadyPayForUnlock){
                retVal = "";
            }else if(item.unlockCondition == UNLOCK_CONDITION.COIN_QUANTITY){
                retVal = "" + (int)item.unlockConditionParam + " Coins Required to Unlock";
                if(withCurValues){
                    retVal += "(";
                    retVal += Data_Game.instance.Coins;
                    retVal += "/";
                    retVal += (int)item.unlockConditionParam;
                    retVal += ")";
                }
            }else if(item.unlockCondition == UNLOCK_CONDITION.ROAD_DOT_QUANTITY){
                retVal = "" + (int)item.unlockConditionParam + " Dots Required to Unlock";
                if(withCurValues){
                    retVal += "(";
                    retVal += Data_Game.instance.RoadDots;
                    retVal += "/";
                    retVal += (int)item.unlockConditionParam;
                    retVal += ")";
                }
            }
            else if(item.unlockCondition == UNLOCK_CONDITION.COMPLETED_LEVEL){
                retVal = "Complete Level " + (int)item.unlockConditionParam + " to Unlock";
                if(withCurValues){
                    retVal += "(" + Data_Game.instance.GetCurDisplayLevel() 
                              + "/" + (int)item.unlockConditionParam + ")";
                }

            }else if(item.unlockCondition == UNLOCK_CONDITION.LOGIN_DAYS){
                retVal = "Continuous Play " + (int)item.unlockConditionParam + " Days to Unlock";
                if(withCurValues){
                    retVal += "(" + Data_Game.instance.curUninterruptedPlayDays
                              + "/" + (int)item.unlockConditionParam + ")";
                }
                
            }else if(item.unlockCondition == UNLOCK_CONDITION.TREASURE_CHEST_GOT){
                retVal = "Get from Chest";
            }
        }
        return retVal;
    }

    /// <summary>
    /// Order matters: the previously used item drops to UNLOCKED first, then payment and unlock
    /// happen, and the selected item becomes USED last. This way reselecting the current item still
    /// ends as USED.
    /// </summary>
    public void SetCurUse(int id){
        if(!shopItems.ContainsKey(id)){
            return;
        }

        if (shopItems.ContainsKey(Data_Game.instance.curUsedPlayerId))
        {
            shopItems[Data_Game.instance.curUsedPlayerId].status = SHOP_ITEM_STATUS.UNLOCKED;
        }

        if (!shopItems[id].isAlreadyPayForUnlock)
        {
            // Only coin items cost anything; if the balance is below the price it is set to zero
            // and the item is still unlocked. Other conditions unlock without a charge.
            if (shopItems[id].unlockCondition == UNLOCK_CONDITION.COIN_QUANTITY)
            {
                if (Data_Game.instance.Coins >= (int)shopItems[id].unlockConditionParam)
                {
                    Data_Game.instance.Coins -= (int)shopItems[id].unlockConditionParam;
                }else
                {
                    Data_Game.instance.Coins = 0;
                }
            }


            shopItems[id].isAlreadyPayForUnlock = true;

            Data_Game.instance.SetUnlockedHero(id);

            // After spending, unpaid coin items that now cost more than the balance become LOCKED.
            // Example: 1500 coins minus a 1000 purchase leaves 500, so an 800-coin item becomes
            // LOCKED. No item is raised to UNLOCKED here.
            foreach (SHOP_ITEM shopItem in shopItems.Values)
            {
                if (shopItem.isAlreadyPayForUnlock)
                {
                    continue;
                }
                if (shopItem.unlockCondition != UNLOCK_CONDITION.COIN_QUANTITY)
                {
                    continue;
                }

                if((int)shopItem.unlockConditionParam > Data_Game.instance.Coins)
                {
                    shopItem.status = SHOP_ITEM_STATUS.LOCKED;
                }
            }
        }

        Data_Game.instance.curUsedPlayerId = id;
        // The coin bonus of the new selection is stored with the save so it is applied from now
        // on.
        Data_Game.instance.curCoinAddition = GetCoinAddition(id);
        Data_Game.instance.SaveData();

        shopItems[id].status = SHOP_ITEM_STATUS.USED;
    }


    /// <summary>
    /// Returns the raw percentage value, e.g. 15 for a 15% bonus, and 0 for unknown ids or items
    /// without COIN_ADDITION.
    /// </summary>
    public float GetCoinAddition(int id) {
        
        if(!shopItems.ContainsKey(id)){
            return 0;
        }

        if(shopItems[id].attribute != ATTRIBUTE.COIN_ADDITION){
            return 0;
        }

        return shopItems[id].attributeParam;
    }


    /// <summary>
    /// True when any non-default item is reachable (UNLOCKED) but not yet paid for, checked against
    /// the statuses last computed.
    /// </summary>
    public bool IsNewItemUnlocked()
    {
        foreach(SHOP_ITEM shopItem in shopItems.Values){
            if(shopItem.status == SHOP_ITEM_STATUS.UNLOCKED && !shopItem.isAlreadyPayForUnlock && shopItem.unlockCondition != UNLOCK_CONDITION.DEFAULT){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as IsNewItemUnlocked, but chest and dot items are left out, as are items for which
    /// IsHeroAlreadyShowUnlockTip is true. The first match is marked with SetNewUnlockTipShowed and
    /// saved before returning, so calling this has side effects.
    /// </summary>
    public bool IsNeedToShowNewItemUnlockTip(out int id, out string unlockCondText, out string unlockBounsText){
        id = 0;
        unlockCondText = "";
        unlockBounsText = "";
        foreach(SHOP_ITEM shopItem in shopItems.Values){
            if(shopItem.status == SHOP_ITEM_STATUS.UNLOCKED 
               && !shopItem.isAlreadyPayForUnlock
               && shopItem.unlockCondition != UNLOCK_CONDITION.DEFAULT 
               && shopItem.unlockCondition != UNLOCK_CONDITION.TREASURE_CHEST_GOT
               && shopItem.unlockCondition != UNLOCK_CONDITION.ROAD_DOT_QUANTITY
               && !Data_Game.instance.IsHeroAlreadyShowUnlockTip(shopItem.id)){
                id = shopItem.id;
                // The text without current values, e.g. "1000 Coins Required to Unlock".
                unlockCondText = GetConditionDesc(shopItem.id, false);
                unlockBounsText = GetMainDesc(shopItem.id);

                Data_Game.instance.SetNewUnlockTipShowed(shopItem.id);
                Data_Game.instance.SaveData();

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// when player collected road dot, maybe a skin will be unlocked
    /// </summary>
    /// <returns>The need to be unlock skin identifier.</returns>
    public int GetCurNeedToBeUnlockSkinIdByRoadDots(out int roadDotRequired, out string additionDesc){
        roadDotRequired = 0;
        additionDesc = "";
        foreach(SHOP_ITEM shopItem in shopItems.Values){
            if(shopItem.status == SHOP_ITEM_STATUS.LOCKED 
               && shopItem.unlockCondition == UNLOCK_CONDITION.ROAD_DOT_QUANTITY)
            {
                roadDotRequired = (int)shopItem.unlockConditionParam;
                additionDesc = GetMainDesc(shopItem.id);
                return shopItem.id;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<int, SHOP_ITEM> GetAllItem()
    {
        return shopItems;
    }
}
