/*
 * Presents a newly unlocked hero by spawning its model and filling in the condition and bonus
 * texts, then acts on the player's choice in one of two modes set by Show. In mode 0, OK equips
 * the hero, shows a success tip, raises UISkinUnlockEvent and reloads scene 0, while cancel
 * reloads at once. In mode 1, both buttons close the page and record the hero as won from the
 * treasure chest; OK also offers a reward video whose success pays 100 coins. Show uses the fade
 * component that Start fetches, so Start must run before Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class UI_HeroUnlockPage : UIPageBase
{
    public static UI_HeroUnlockPage instance;

    #region Field
    [SerializeField]
    private GameObject page;
    [SerializeField]
    private Button newItemUnlockPanelOkButton;
    [SerializeField]
    private Button cancelUnlockButton;
    [SerializeField]
    private Text unlockCondText;
    [SerializeField]
    private Text unlockBounsText;
    [SerializeField]
    private GameObject unlockSucceedTip;

    [SerializeField]
    private GameObject[] mode_0_objects;
    [SerializeField]
    private GameObject[] mode_1_objects;

    [SerializeField]
    private RectTransform bkShiningRT;
    #endregion

    #region Vars
    private GameObject curShowHero;
    private UI_FadeInFadeOut fifo;
    private int curUnlockId;
    /// <summary>
    /// Any value other than 0 selects the mode 1 buttons and object group.
    /// </summary>
    private int mode = 0;
    #endregion

    #region Event

    #region Skin Unlock Event

    public event EventHandler<UISkinUnlockEventArgs> UISkinUnlockEvent;


    #endregion
    #endregion

    #region Base Func

    void Awake() 
    {
        instance = this;
    }

    private void UnlockHeroTreasureChestGot(int id)
    {
        // Records the hero as obtained and unlocked before equipping it and telling the chest
        // page.
        Data_Game.instance.SetHeroGotForTreasureChest(id);
        Data_Game.instance.SetUnlockedHero(id);
        ShopManager.instance.SetCurUse(id);     //change current in use

        UI_TreasureChestPage.instance.HeroUnlocked(id);         //chest page reset
    }


    private void VideoADSucceeded()
    {
        Data_Game.instance.AddCoins(100);
        Data_Game.instance.SaveData();
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_GOT_COINS);
    }

    private void OnVideoADEvent(int result)
    {
        //1 -- succ
        if (result == 1)
        {
            VideoADSucceeded();
        }
    }

    /// <summary>
    /// On skin unlocked.
    /// </summary>
    /// <param name="skinId">Skin identifier.</param>
    private void OnSkinUnlocked(int skinId)
    {
        // Nothing is built or sent when no one is subscribed.
        if (UISkinUnlockEvent == null) return;
        UISkinUnlockEventArgs args = new UISkinUnlockEventArgs();
        args.skinId = skinId;
        UISkinUnlockEvent.Invoke(this, args);
    }

    protected override void Start()
    {
        pageType = UIPageMgr.PAGE_TYPE.SKIN_UNLOCK;

        base.Start();

        fifo = page.GetComponent<UI_FadeInFadeOut>();

        newItemUnlockPanelOkButton.onClick.AddListener(
            () =>
        {
            if (mode == 0)
            {
                ShopManager.instance.SetCurUse(curUnlockId);
                unlockSucceedTip.SetActive(true);

                OnSkinUnlocked(curUnlockId);

                // Invoke finds the method by its name string, so that name must match
                // GotoNextlevel. The 0.3 second delay leaves the success tip on screen before the
                // scene reloads.
                this.Invoke("GotoNextlevel", 0.3f);
            }
            else
            {
                page.SetActive(false);
                UnlockHeroTreasureChestGot(curUnlockId);

                // If the video call returns true, the coins wait for its callback to report 1; if
                // it returns false, the coins are paid at once.
                if (VideoADHelper.instance.PlayRewardVideoAD((int result) => { OnVideoADEvent(result); }))
                { }
                else
                {
                    VideoADSucceeded();
                }
            }
        }
            );

        cancelUnlockButton.onClick.AddListener(
            () =>
        {
            if (mode == 0)
            {
                // Cancel in mode 0 leaves without equipping the hero or raising the event.
                GotoNextlevel();
            }
            else
            {
                page.SetActive(false);
                // Cancel in mode 1 still grants and equips the hero, only without the coin reward.
                UnlockHeroTreasureChestGot(curUnlockId);
            }
        }
            );

        // The tip stays hidden until OK is pressed in mode 0.
        unlockSucceedTip.SetActive(false);
    }

    private void GotoNextlevel()
    {
        // Always loads build index 0, whatever scene is current.
        SceneManager.LoadScene(0);
    }

    void Update()
    {
        // Spins the shine at 20 degrees per second about the z axis.
        bkShiningRT.Rotate(Vector3.forward * 20 * Time.deltaTime);
    }
    #endregion

    #region Public Func
    public void Show(int unlockId, string condText, string bounsText, int mode = 0)
    {
        fifo.UI_FadeIn_Event(true);

        // Removes the model left by a previous Show, so only one hero is on screen.
        if (curShowHero)
        {
            Destroy(curShowHero);
            curShowHero = null;
        }

        page.SetActive(true);
        this.mode = mode;

        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UNLOCK_NEW_CHAR);

        curUnlockId = unlockId;

        unlockCondText.text = condText;
        unlockBounsText.text = bounsText;

        if (this.mode == 0)
        {
            foreach (GameObject g in mode_0_objects)
            {
                g.SetActive(true);
            }
            foreach (GameObject g in mode_1_objects)
            {
                g.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject g in mode_0_objects)
            {
                g.SetActive(false);
            }
            foreach (GameObject g in mode_1_objects)
            {
                g.SetActive(true);
            }
        }

        // The prefab path is built from the id, so id 3 loads Prefabs/players/player3 from a
        // Resources folder.
        UnityEngine.Object hero = Resources.Load("Prefabs/players/player" + unlockId);
        curShowHero = UnityEngine.Object.Instantiate(hero) as GameObject;
        // Every hero is placed at the same fixed world position with zero rotation.
        curShowHero.transform.position = new Vector3(9.9f, 10, 50);
        curShowHero.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public override void Show()
    {
    }

    public override void Hide()
    {
    }
    #endregion

    #region Custom Event

    #region Skin Unlock Event
    
    public class UISkinUnlockEventArgs : EventArgs
    {
        public int skinId { get; set; }
    }
    #endregion

    #endregion
}
