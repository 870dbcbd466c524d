using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;
using S = ShopManager.SHOP_ITEM_STATUS;

// The shop and the rules it rests on. Shop table: 1 default, 2 coins 50 (+10%), 3 level 3, 4 road dots 20 (+20%), 5 chest.
public class ShopTests : GameTest
{
    static Data_Game Data(params string[] prefs)
    {
        PlayerPrefs.DeleteAll();
        Prefs(prefs);
        var dg = Data_Game.instance ? Data_Game.instance : new GameObject("Data_Game").AddComponent<Data_Game>();
        dg.Init();
        return dg;
    }

    static S[] Statuses() => new[] { 1, 2, 3, 4, 5 }.Select(ShopManager.instance.GetStatus).ToArray();

    [Fact]
    public void StatusFollowsEachUnlockCondition()
    {
        Data("Coins3=49");
        Assert.Equal(new[] { S.USED, S.LOCKED, S.LOCKED, S.LOCKED, S.LOCKED }, Statuses());
        // 50 coins, display level 3, skin 4 unlocked by its dots, skin 5 won from a chest, skin 3 in use.
        Data("Coins3=50", "Level3=2", "HerosUnlockList3=4;", "CurGotHerosListForTreasureChest3=5;", "CurUsedPlayerId3=3");
        Assert.Equal(new[] { S.UNLOCKED, S.UNLOCKED, S.USED, S.UNLOCKED, S.UNLOCKED }, Statuses());
        // A level past the list counts its rounds: level 0 of round 1 is display level 4.
        Data("Round3=1");
        Assert.Equal(S.UNLOCKED, ShopManager.instance.GetStatus(3));
    }

    [Fact]
    public void ConditionTextsNameWhatUnlocksEachSkin()
    {
        // The texts the new-skin tip shows (without the current values) and the bonus texts.
        Data("Coins3=30");
        var shop = ShopManager.instance;
        Assert.Equal(new[] { "", "50 Coins Required to Unlock", "Complete Level 3 to Unlock", "20 Dots Required to Unlock", "Get from Chest" },
            new[] { 1, 2, 3, 4, 5 }.Select(id => shop.GetConditionDesc(id, false)).ToArray());
        Assert.Equal("50 Coins Required to Unlock(30/50)", shop.GetConditionDesc(2));
        Assert.Equal(new[] { "", "Coins Addition 10%", "", "Coins Addition 20%", "" }, new[] { 1, 2, 3, 4, 5 }.Select(shop.GetMainDesc).ToArray());
        // A skin already unlocked needs nothing more.
        Data("HerosUnlockList3=2;");
        Assert.Equal("", ShopManager.instance.GetConditionDesc(2, false));
    }

    // The shop from the home page's shop button; returns the page with its items listed and the skin in use selected.
    UI_NewShopPage OpenShop(params string[] prefs)
    {
        Prefs(prefs);
        GameHost.Boot(prefsFile);
        PageTests.Press(F<Button>(UI_StartPage.instance, "shopButton"));
        Engine.Step(0.2f);
        var shop = UI_NewShopPage.instance;
        Assert.True(F<GameObject>(shop, "UIpage").activeSelf);
        return shop;
    }

    static Button Item(UI_NewShopPage shop, string container, int i) => F<GameObject>(shop, container).transform.GetChild(i).GetComponent<Button>();

    [Fact]
    public void ShopUnlocksACoinSkinAndClosingReloadsWithIt()
    {
        var shop = OpenShop("Coins3=100");
        // Coin skins 1 and 2, chest skin 5, dot skin 4 in their lists; skin 1 in use, the locked ones marked.
        Assert.Equal((2, 1, 1), (F<GameObject>(shop, "coinsContainer").transform.childCount, F<GameObject>(shop, "chestsContainer").transform.childCount, F<GameObject>(shop, "energyContainer").transform.childCount));
        Assert.True(Item(shop, "coinsContainer", 0).transform.Find("CurUsingMarkImage").gameObject.activeSelf);
        Assert.True(Item(shop, "chestsContainer", 0).transform.Find("LockedMarkImage").gameObject.activeSelf);
        Assert.False(Item(shop, "coinsContainer", 0).transform.Find("LockedMarkImage").gameObject.activeSelf);
        Assert.False(Item(shop, "coinsContainer", 1).transform.Find("CurUsingMarkImage").gameObject.activeSelf);
        Assert.True(F<Button>(shop, "usingButton").gameObject.activeSelf);

        PageTests.Press(Item(shop, "coinsContainer", 1));
        var lockButton = F<Button>(shop, "lockButton");
        Assert.True(lockButton.transform.Find("EnableImage").gameObject.activeSelf);
        Assert.Equal("50", lockButton.transform.Find("CoinText").GetComponent<Text>().text);
        PageTests.Press(lockButton);
        Assert.Equal(50, Data_Game.instance.Coins);
        Assert.Equal("50", F<Text>(shop, "curTotalCoinsText").text);
        Assert.True(Data_Game.instance.IsHeroUnlocked(2));
        Assert.Equal(S.USED, ShopManager.instance.GetStatus(2));
        Assert.True(F<Button>(shop, "usingButton").gameObject.activeSelf);

        PageTests.Press(F<Button>(shop, "closeButton"));
        Assert.True(GameHost.WaitBuilt());
        Assert.NotSame(shop, UI_NewShopPage.instance);
        Assert.Equal("skin2", PageTests.Skin(GameHost.Player.gameObject));
        Assert.Equal(11, Data_Game.instance.GetActualCoins(10));   // skin 2's 10% coin bonus
    }

    [Fact]
    public void CoinSkinCostingMoreThanTheCoinsHeldStaysLocked()
    {
        var shop = OpenShop("Coins3=30");
        PageTests.Press(Item(shop, "coinsContainer", 1));
        var lockButton = F<Button>(shop, "lockButton");
        Assert.True(lockButton.transform.Find("DisableImage").gameObject.activeSelf);
        Assert.False(lockButton.Press());
        Assert.Equal(30, Data_Game.instance.Coins);
        Assert.False(Data_Game.instance.IsHeroUnlocked(2));
        Assert.Equal(S.LOCKED, ShopManager.instance.GetStatus(2));
        // Closing with no skin changed shows the HUD again instead of reloading.
        PageTests.Press(F<Button>(shop, "closeButton"));
        Engine.Frame();
        Assert.Same(shop, UI_NewShopPage.instance);
        Assert.True(F<GameObject>(UI_HUD.instance, "HudPage").activeSelf);
        Assert.True(GameHost.StartLevel());                        // the slide starts the level's player, not the shop's preview
    }
}
