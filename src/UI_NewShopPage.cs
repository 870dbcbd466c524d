/*
 * Shows the skin shop: ShopManager's items are laid out as cells in three containers chosen by
 * unlock condition. The page also has a bottom panel with use, in-use or buy buttons, and a 3D
 * preview of the selected skin. Show rebuilds the cells, and clicking a cell highlights it, sets
 * the bottom buttons and rebuilds the preview. Use and unlock both make the skin current in
 * ShopManager, rebuild the cells and select the same skin again; unlock also raises
 * UIShopSkinUnlockEvent. Hide destroys the preview, then reloads scene 0 if the skin in use
 * changed while the shop was open, or else returns to the HUD page.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_NewShopPage : UIPageBase {
    public static UI_NewShopPage instance;

    [SerializeField] private GameObject UIpage;
    //---------------item containers
    [SerializeField] private GameObject coinsContainer;
    [SerializeField] private GameObject chestsContainer;
    [SerializeField] private GameObject energyContainer;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button itemPrefab;

    [SerializeField] private Sprite lockedSkinSprite;
    [SerializeField] private Sprite normalItemBKSprite;
    [SerializeField] private Sprite selectedItemBKSprite;

    [SerializeField] private GameObject bottomButtonPanel;
    [SerializeField] private Button useButton;
    [SerializeField] private Button usingButton;
    [SerializeField] private Button lockButton;
    [SerializeField] private Text curTotalCoinsText;

    [SerializeField] private Material modelGrayMat;
    [SerializeField] private Material uiSpriteGrayMat;

    /// <summary>
    /// Skin found in use when LoadItems ran; Hide compares it with curUsedSkinId, and both stay -1
    /// until set.
    /// </summary>
    private int lastUsedSkinId = -1;
    private int curUsedSkinId = -1;

    private ShopManager shopManager;
    private GameObject curShowModel;
    /// <summary>
    /// Cell currently showing the selected background; its sprite is put back to normal when
    /// another cell is selected.
    /// </summary>
    private Button lastSelectedItem;

    //set scroll view 
    private Button autoSetSelectButton;
    private int autoSetSelectSkinId;
    private float autoSetSelectScrollBarValue;

    public event EventHandler<UIShopSkinUnlockEventArgs> UIShopSkinUnlockEvent;

    protected override void Start() {
        pageType = UIPageMgr.PAGE_TYPE.SHOP;
        base.Start();
        instance = this;
        // Hiding first makes the page start closed. Both skin ids are still -1, so Hide takes the
        // HUD branch and does not reload.
        Hide();
        closeButton.onClick.AddListener(() => { Hide(); });
        shopManager = new ShopManager();
        shopManager.Init();
    }

    void Update() {
    }

    public override void Show() {
        UIpage.SetActive(true);
        LoadItems();
    }

    public override void Hide() {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_BACK);
        UIpage.SetActive(false);
        if (curShowModel)
            Destroy(curShowModel);

        // Example: the shop opens with skin 3 in use, so the last id is 3. Using skin 5 sets the
        // current id to 5, and closing reloads scene 0. Using skin 3 again makes both ids equal,
        // so the HUD is shown instead.
        if (lastUsedSkinId != curUsedSkinId && curUsedSkinId != -1) {
            SceneManager.LoadScene(0);
        }
        else {
            UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.HUD);
        }
    }

    /// <summary>
    /// Unknown skin ids return before anything changes. SetNativeSize follows each sprite swap so
    /// the cell takes the size of its new background.
    /// </summary>
    private void OnItemClick(Button btn, int skinId, bool updateCellItem = true) {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        var itemInfo = shopManager.GetInfo(skinId);
        if (itemInfo == null) return;
        if (updateCellItem) {
            if (lastSelectedItem != null) {
                lastSelectedItem.transform.GetComponent<Image>().sprite = normalItemBKSprite;
                lastSelectedItem.transform.GetComponent<Image>().SetNativeSize();
            }

            btn.transform.GetComponent<Image>().sprite = selectedItemBKSprite;
            btn.transform.GetComponent<Image>().SetNativeSize();
            lastSelectedItem = btn;
        }

        UpdateButtons(skinId, itemInfo);
        UpdatePreviewModel(skinId, itemInfo);
    }

    private void OnSkinUnlocked(int skinId) {
        if (UIShopSkinUnlockEvent == null) return;
        var arg = new UIShopSkinUnlockEventArgs();
        arg.skinId = skinId;
        UIShopSkinUnlockEvent(this, arg);
    }

    /// <summary>
    /// LoadItems(skinId) destroys the old cells and stores the new cell for this skin in
    /// lastSelectedItem. OnItemClick therefore receives the fresh button, not the one being
    /// destroyed.
    /// </summary>
    private void OnUseButtonClick(int skinId, ShopManager.SHOP_ITEM itemInfo) {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        shopManager.SetCurUse(skinId);
        curUsedSkinId = skinId;
        LoadItems(skinId);
        OnItemClick(lastSelectedItem, skinId);
    }

    /// <summary>
    /// Same flow as the use button, followed by the unlock event for listeners.
    /// </summary>
    private void OnUnlockButtonClick(int skinId, ShopManager.SHOP_ITEM itemInfo) {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        shopManager.SetCurUse(skinId);
        curUsedSkinId = skinId;
        LoadItems(skinId);
        OnItemClick(lastSelectedItem, skinId);

        OnSkinUnlocked(skinId);
    }

    //加载bottom button (use , using , lock ...)
    private void UpdateButtons(int skinId, ShopManager.SHOP_ITEM itemInfo) {
        bottomButtonPanel.SetActive(true);
        useButton.gameObject.SetActive(false);
        usingButton.gameObject.SetActive(false);
        lockButton.gameObject.SetActive(false);

        if (itemInfo.status == ShopManager.SHOP_ITEM_STATUS.USED) {
            //当前购买的 选中的
            usingButton.gameObject.SetActive(true);
            usingButton.enabled = false;
        }
        else {
            if (itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.COIN_QUANTITY ||
                itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.NONE) {
                //用币购买的
                if (itemInfo.isAlreadyPayForUnlock) {
                    //----已购买
                    useButton.gameObject.SetActive(true);
                    useButton.enabled = true;
                    useButton.interactable = true;
                    useButton.onClick.RemoveAllListeners();
                    useButton.onClick.AddListener(() => { OnUseButtonClick(skinId, itemInfo); });
                }
                else {
                    //----未购买
                    lockButton.gameObject.SetActive(true);
                    lockButton.transform.Find("EnableImage").gameObject.SetActive(false);
                    lockButton.transform.Find("DisableImage").gameObject.SetActive(false);
                    // The price comes from unlockConditionParam cast to int, so 250.0 shows "250"
                    // and 99.9 would show "99".
                    lockButton.transform.Find("CoinText").GetComponent<Text>().text =
                        ((int) itemInfo.unlockConditionParam).ToString();

                    // Only UNLOCKED status gets the enabled look and a click handler; any other
                    // status shows the disabled image and turns the Button component off.
                    if (itemInfo.status == ShopManager.SHOP_ITEM_STATUS.UNLOCKED) {
                        //--------未购买,可购买
                        lockButton.transform.Find("EnableImage").gameObject.SetActive(true);
                        lockButton.enabled = true;
                        lockButton.interactable = true;
                        lockButton.onClick.RemoveAllListeners();
                        lockButton.onClick.AddListener(() => { OnUnlockButtonClick(skinId, itemInfo); });
                    }
                    else {
                        //--------未购买，不可购买
                        lockButton.transform.Find("DisableImage").gameObject.SetActive(true);
                        lockButton.enabled = false;
                    }
                }
            }
            else {
                //中奖获得，获得条件满足才开启
                if (itemInfo.isAlreadyPayForUnlock) {
                    //----已购买
                    useButton.gameObject.SetActive(true);
                    useButton.enabled = true;
                    useButton.interactable = true;
                    useButton.onClick.RemoveAllListeners();
                    useButton.onClick.AddListener(() => { OnUseButtonClick(skinId, itemInfo); });
                }
                else {
                    //----未购买
                    bottomButtonPanel.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A skin counts as locked when it is not in use and not yet paid for; both unlock-condition
    /// branches apply the same rule.
    /// </summary>
    private void UpdatePreviewModel(int skinId, ShopManager.SHOP_ITEM itemInfo) {
        if (curShowModel) {
            Destroy(curShowModel);
            curShowModel = null;
        }


        bool isLock = false;
        if (itemInfo.status != ShopManager.SHOP_ITEM_STATUS.USED) {
            if (itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.COIN_QUANTITY ||
                itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.NONE) {
                //使用币购买的 
                if (!itemInfo.isAlreadyPayForUnlock) isLock = true;
            }
            else {
                if (!itemInfo.isAlreadyPayForUnlock) isLock = true;
            }
        }

        var res = Resources.Load("Prefabs/players/player" + skinId);
        curShowModel = Instantiate(res) as GameObject;
        // Clearing the tag and removing PlayerControl stop the preview copy from being found or
        // acting as the player.
        curShowModel.tag = "Untagged";
        Destroy(curShowModel.GetComponent<PlayerControl>());
        curShowModel.transform.position = new Vector3(10, 10, 10);
        curShowModel.transform.localRotation = Quaternion.Euler(0, 180, 0);

        if (isLock) {
            // Locked skins are previewed with the gray material.
            CommonHelper.SetMatToGameObject(curShowModel, modelGrayMat, curShowModel.tag);
        }

        // Shake for 0.6 s with strength 0.05, vibrato 10 and randomness 90, fading out as it ends.
        curShowModel.transform.DOShakePosition(0.6f, 0.05f, 10, 90, false, true);
    }

    /// <summary>
    /// Builds one cell from the sprite "skins/&lt;id&gt;_3" and returns null when that sprite is
    /// missing. While choosing the cell flags it also switches bottom-panel buttons on, and
    /// UpdateButtons later sets their final state once an item is selected. x and y are the
    /// caller's running layout position for this container.
    /// </summary>
    private Button CreateSkinItem(GameObject container, int skinId, ShopManager.SHOP_ITEM itemInfo, ref float x,
        ref float y) {
        //create
        Sprite skinImage = null;
        bool isMask = false;
        bool isLockedMark = false;
        bool isCurUse = false;
        bool skipItem = true;

        skinImage = Resources.Load<Sprite>("skins/" + skinId.ToString() + "_3");

        if (itemInfo.status == ShopManager.SHOP_ITEM_STATUS.USED) {
            //当前购买的 选中的
            isCurUse = true;
            usingButton.gameObject.SetActive(true);
            usingButton.interactable = false;
        }
        else {
            if (itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.COIN_QUANTITY ||
                itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.NONE) {
                //用币购买的
                if (itemInfo.isAlreadyPayForUnlock) {
                    //----已购买
                    useButton.gameObject.SetActive(true);
                    useButton.interactable = true;
                }
                else {
                    //----未购买
                    lockButton.gameObject.SetActive(true);
                    lockButton.transform.Find("EnableImage").gameObject.SetActive(false);
                    lockButton.transform.Find("DisableImage").gameObject.SetActive(false);
                    lockButton.transform.Find("CoinText").GetComponent<Text>().text =
                        ((int) itemInfo.unlockConditionParam).ToString();
                    isLockedMark = true;

                    if (itemInfo.status == ShopManager.SHOP_ITEM_STATUS.UNLOCKED) {
                        //--------未购买,可购买
                        lockButton.transform.Find("EnableImage").gameObject.SetActive(true);
                        lockButton.interactable = true;
                    }
                    else {
                        //--------未购买，不可购买
                        isMask = true;
                        lockButton.transform.Find("DisableImage").gameObject.SetActive(true);
                        lockButton.interactable = false;
                    }
                }
            }
            else {
                //中奖获得，获得条件满足才开启
                if (itemInfo.isAlreadyPayForUnlock) {
                    //----已购买
                    useButton.gameObject.SetActive(true);
                    useButton.interactable = true;
                }
                else {
                    //----未购买
                    isMask = true;
                    isLockedMark = true;
                    bottomButtonPanel.SetActive(false);
                }
            }
        }

        // The flags and buttons above are already set even when no cell is created; the caller
        // skips null results.
        if (!skinImage) return null;

        var btn = Instantiate(itemPrefab);
        btn.transform.Find("SkinImage").GetComponent<Image>().sprite = skinImage;
        // The parent is set first, then local position and scale are written explicitly so the
        // cell sits at the layout slot with unit scale.
        btn.transform.SetParent(container.transform);
        btn.transform.localPosition = new Vector3(x, y, 0);
        btn.transform.localScale = new Vector3(1, 1, 1);
        btn.transform.Find("SkinImage").GetComponent<Image>().SetNativeSize();
        // skipItem starts true and is never changed, so every skin image is scaled to 0.8.
        if (skipItem)
            btn.transform.Find("SkinImage").GetComponent<Image>().transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        if (isMask)
            btn.transform.Find("MaskImage").gameObject.SetActive(true);
        if (isCurUse)
            btn.transform.Find("CurUsingMarkImage").gameObject.SetActive(true);
        if (isLockedMark) {
            btn.transform.Find("LockedMarkImage").gameObject.SetActive(true);
            //set original gray
            var s = btn.transform.Find("SkinImage").GetComponent<Image>();
            s.material = uiSpriteGrayMat;
        }

        btn.onClick.AddListener(() => { OnItemClick(btn, skinId); });

        // Three columns per row at x = -200, 0 and 200. Starting at -200, three steps give 0, 200
        // and then 400, which exceeds 200 and wraps to -200 on a row 170 lower (120 becomes -50).
        x += 200;
        if (x > 200) {
            x = -200;
            y -= 170;
        }

        return btn;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid for
    /// the whole loop.
    /// </summary>
    private void DestroyAllChildren(GameObject go) {
        var childCount = go.transform.childCount;
        for (int i = 0; i < childCount; i++) {
            Destroy(go.transform.GetChild(i).gameObject);
        }
    }

    private void ClearAllItems() {
        DestroyAllChildren(coinsContainer);
        DestroyAllChildren(chestsContainer);
        DestroyAllChildren(energyContainer);
    }

    /// <summary>
    /// Every call clears and rebuilds all three containers from ShopManager, each with its own
    /// layout cursor. lastSelectedSkinId names the skin whose new cell should become
    /// lastSelectedItem; Show passes the default 0.
    /// </summary>
    private void LoadItems(int lastSelectedSkinId = 0) {
        ClearAllItems();

        curTotalCoinsText.text = Data_Game.instance.Coins.ToString();

        Dictionary<int, ShopManager.SHOP_ITEM> skinIdDic = shopManager.GetAllItem();

        float coinStartX = -200f;
        float coinStartY = 120;

        float chestStartX = -200f;
        float chestStartY = 120f;

        float energyStartx = -200f;
        float energyStarty = 120f;

        Button firstItemButton = null;
        int firstButtonSkinId = 0;
        bool alreadySelect = false;

        foreach (var itemEntry in skinIdDic) {
            int skinId = itemEntry.Key;
            ShopManager.SHOP_ITEM itemInfo = itemEntry.Value;

            // Scroll value for the item's group: 0 for coin or free skins, 0.5 for chest skins, 1
            // for road-dot skins.
            float curScrollBarValue = 0f;

            Button curSetButton = null;
            if (itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.COIN_QUANTITY ||
                itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.NONE) {
                //coins
                curSetButton = CreateSkinItem(coinsContainer, skinId, itemInfo, ref coinStartX, ref coinStartY);
                curScrollBarValue = 0f;
            }
            else if (itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.TREASURE_CHEST_GOT) {
                //chests
                curSetButton = CreateSkinItem(chestsContainer, skinId, itemInfo, ref chestStartX, ref chestStartY);
                curScrollBarValue = 0.5f;
            }
            else if (itemInfo.unlockCondition == ShopManager.UNLOCK_CONDITION.ROAD_DOT_QUANTITY) {
                //energy
                curSetButton = CreateSkinItem(energyContainer, skinId, itemInfo, ref energyStartx, ref energyStarty);
                curScrollBarValue = 1f;
            }

            if (curSetButton != null) {
                if (firstItemButton == null) {
                    firstItemButton = curSetButton;
                    firstButtonSkinId = skinId;
                }

                // The skin named by the caller takes precedence: the cell is only recorded, and
                // the caller selects it right after LoadItems returns.
                if (skinId == lastSelectedSkinId) {
                    //1. 切换scene
                    lastSelectedItem = curSetButton;
                    alreadySelect = true;
                }
                else if (itemInfo.status == ShopManager.SHOP_ITEM_STATUS.USED) {
                    //2. 退出商店
                    autoSetSelectButton = curSetButton;
                    autoSetSelectSkinId = skinId;
                    autoSetSelectScrollBarValue = curScrollBarValue;
                    lastUsedSkinId = skinId;
                    Invoke("SetAutoSelect", 0.1f);
                    alreadySelect = true;
                }
            }
        }

        //set selected state
        if (!alreadySelect) {
            //本地没存储内容 加载第一项
            OnItemClick(firstItemButton, firstButtonSkinId);
        }
    }

    /// <summary>
    /// Selects the remembered in-use cell, then passes its group's scroll value to the first
    /// SliderControl found under this page, if one exists.
    /// </summary>
    private void SetAutoSelect() {
        OnItemClick(autoSetSelectButton, autoSetSelectSkinId);
        var sliderContrl = GetComponentInChildren<SliderControl>();
        if (sliderContrl != null) {
            sliderContrl.SetValue(autoSetSelectScrollBarValue);
        }
    }

    /// <summary>
    /// Carries the id of the skin just unlocked to UIShopSkinUnlockEvent listeners.
    /// </summary>
    public class UIShopSkinUnlockEventArgs : EventArgs {
        public int skinId {
            get;
            set;
        }
    }
}
