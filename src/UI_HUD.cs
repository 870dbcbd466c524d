/*
 * Drives the top bar: it shows coins, level, star grade and up to three keys, and opens an options
 * panel whose sound and vibration buttons flip and save flags on Data_Game. Start wires the
 * buttons, locks the key icons, builds the persistent coin tween sequence and parks the bar 3
 * units above its place. ShowHUD then drops the bar into view and HideHUD lifts it back out.
 * Button clicks are passed on to other code through UIHUDButtonClickEvent. Start must run before
 * SetCoins, because SetCoins appends to the sequence Start creates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UI_HUD : UIPageBase
{
    /// <summary>
    /// Set in Awake so other scripts can reach the bar; if several exist, the last one to wake
    /// overwrites it.
    /// </summary>
    public static UI_HUD instance;

    #region Field
    [SerializeField]
    private GameObject HudPage;

    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Text curLevel;
    [SerializeField]
    private Text roadDotsText;

    [SerializeField]
    private Button OptionsButton;
    [SerializeField]
    private GameObject OptionsPanel;
    [SerializeField]
    private Button VibrateButton;
    [SerializeField]
    private Button SoundButton;

    [SerializeField]
    private GameObject VibrateOffMark;
    [SerializeField]
    private GameObject SoundOffMark;

    [SerializeField]
    private GameObject oneDigitHead;
    [SerializeField]
    private GameObject oneDigitTrail;
    [SerializeField]
    private GameObject twoDigitHead;
    [SerializeField]
    private GameObject twoDigitTrail;
    [SerializeField]
    private GameObject threeDigitHead;
    [SerializeField]
    private GameObject threeDigitTrail;
    [SerializeField]
    private GameObject fourDigitHead;
    [SerializeField]
    private GameObject fourDigitTrail;

    [SerializeField]
    private GameObject keysPanel;
    /// <summary>
    /// ShowKeysPanel and UpdateKey index slots 0 to 2, so both arrays need at least three entries.
    /// </summary>
    [SerializeField]
    private GameObject[] unlockKeys;
    [SerializeField]
    private GameObject[] lockedKeys;

    [SerializeField]
    private GameObject coinBar;
    [SerializeField]
    private GameObject levelBar;
    [SerializeField]
    private GameObject roadDotBar;
    [SerializeField]
    private Image coinImage;

    [SerializeField]
    private RectTransform topBarRT;
    #endregion

    #region Vars
    private bool coinsTextAnimInProgress;
    /// <summary>
    /// These guard flags stop a second shake from starting while one is still running; each is
    /// cleared in its tween's onComplete.
    /// </summary>
    private bool coinsIconAnimInProgress;
    private bool keyIconAnimInProgress;
    /// <summary>
    /// Tracks whether OptionsPanel is open, since the toggle reads this flag rather than the
    /// panel's active state.
    /// </summary>
    private bool curOptionsPanelShow;
    #endregion

    #region Event

    public event EventHandler<UIHUDButtonClickEventArgs> UIHUDButtonClickEvent;

    #endregion

    #region Base Func

    void Awake()
    {
        instance = this;
    }

    protected override void Start()
    {
        pageType = UIPageMgr.PAGE_TYPE.HUD;

        base.Start();

        // A stored value of 0 means off and shows the off mark; any other value hides it.
        VibrateOffMark.SetActive(Data_Game.instance.VibrateOn == 0 ? true : false);
        SoundOffMark.SetActive(Data_Game.instance.SoundOn == 0 ? true : false);

        OptionsButton.onClick.AddListener(OnOptionsButtonClick);
        VibrateButton.onClick.AddListener(OnVibrateButtonClick);
        SoundButton.onClick.AddListener(OnSoundButtonClick);

        ShowKeysPanel(false);

        mScoreSequence = DOTween.Sequence();
        // Kept alive after it finishes, so SetCoins can keep appending counting tweens to the same
        // sequence.
        mScoreSequence.SetAutoKill(false);

        topBarOriPos = topBarRT.position;
        // Remembers the placed position, then parks the bar 3 world units higher so ShowHUD can
        // bounce it down.
        topBarRT.position = new Vector3(topBarOriPos.x, topBarOriPos.y + 3, topBarOriPos.z);
    }


    private void OnButtonClick(BUTTON_TYPE t)
    {
        // Nothing is built or sent when no one is subscribed.
        if (UIHUDButtonClickEvent == null) return;
        UIHUDButtonClickEventArgs args = new UIHUDButtonClickEventArgs();
        args._type = t;
        UIHUDButtonClickEvent.Invoke(this, args);
    }
    #endregion

    #region Buttons Func
    private void OnOptionsButtonClick()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        OptionsPanel.SetActive(!curOptionsPanelShow);
        curOptionsPanelShow = !curOptionsPanelShow;
        OnButtonClick(BUTTON_TYPE.SETTINGS);
    }

    private void OnVibrateButtonClick()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        // Only a stored 1 flips to 0; any other value becomes 1. The new flag is saved at once.
        if (Data_Game.instance.VibrateOn == 1)
            Data_Game.instance.VibrateOn = 0;
        else
            Data_Game.instance.VibrateOn = 1;
        VibrateOffMark.SetActive(Data_Game.instance.VibrateOn == 0 ? true : false);
        Data_Game.instance.SaveData();
        OnButtonClick(BUTTON_TYPE.VIBRATE);
    }

    private void OnSoundButtonClick()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        if (Data_Game.instance.SoundOn == 1)
            Data_Game.instance.SoundOn = 0;
        else
            Data_Game.instance.SoundOn = 1;
        SoundOffMark.SetActive(Data_Game.instance.SoundOn == 0 ? true : false);
        Data_Game.instance.SaveData();
        OnButtonClick(BUTTON_TYPE.SOUND);
    }
    #endregion

    #region Public Func
    public void SetRoadDots(int val) 
    {
        
    }

    [SerializeField]
    private Image[] roadDotStars;
    [SerializeField]
    private Sprite goldStarSprite;

    public void UpdateRoadDotStar(int curRoadDotStarGrade)
    {
        // Only turns stars gold, up to the given grade: a grade of 2 changes stars 0 and 1 and
        // leaves the others as they are. The grade must not exceed the length of roadDotStars.
        for (int i = 0; i < curRoadDotStarGrade; i++)
        {
            roadDotStars[i].sprite = goldStarSprite;
            roadDotStars[i].SetNativeSize();
        }
    }

    private float mOldScore;
    private float newScore;
    private Sequence mScoreSequence;

    public void SetCoins(int val, bool anim = false) 
    {
        newScore = val;
        // Each call appends a 0.4 second count from the previous target to the new one, so rapid
        // calls play in turn: with a previous target of 100, SetCoins(120) and then SetCoins(150)
        // counts 100 to 120 and then 120 to 150.
        mScoreSequence.Append(
            DOTween.To(value =>
            {
                // Floor keeps the shown count a whole number while the tween passes through
                // fractions.
                double cur = System.Math.Floor(value);
                coinsText.text = "" + cur;
            }, mOldScore, newScore, 0.4f)
            );
        // Later counts start from this target even if the current count has not finished playing.
        mOldScore = newScore;

        if (anim && !coinsIconAnimInProgress)
        {
            coinsIconAnimInProgress = true;
            // Skipped while a shake is running, so repeated gains do not stack shakes.
            coinImage.rectTransform.DOShakeScale(0.2f, new Vector3(4, 4, 4), 10, 0f).onComplete = delegate
            {
                coinsIconAnimInProgress = false;
            };
        }
    }

    public void SetCurLevel(int val) 
    {
        curLevel.text = val.ToString();
    }

    private Vector3 topBarOriPos;
    private Tweener hideTweener;

    public void HideHUD()
    {
        Vector3 tarPos = new Vector3(topBarOriPos.x, topBarOriPos.y + 3, topBarOriPos.z);
        // The page is switched off only after the 0.8 second lift ends; ShowHUD stops a lift still running.
        hideTweener = topBarRT.DOMove(tarPos, 0.8f);
        hideTweener.onComplete = delegate
        {
            HudPage.SetActive(false);
        };
    }

    public void ShowHUD(
            bool showCoinItem = true,
            bool showLevelItem = true,
            bool showOptionItem = true,
            bool showKeysItem = false,
            bool showRoadDotBar = true
        )
    {
        HudPage.SetActive(true);
        if (hideTweener != null && !hideTweener.IsComplete())
            hideTweener.Kill();

        coinBar.SetActive(showCoinItem);
        levelBar.SetActive(showLevelItem);
        OptionsButton.gameObject.SetActive(showOptionItem);
        keysPanel.SetActive(showKeysItem);
        roadDotBar.SetActive(showRoadDotBar);

        // Shows the stored coin total straight away, without the counting tween, and counts on from it.
        coinsText.text = Data_Game.instance.Coins.ToString();
        mOldScore = Data_Game.instance.Coins;

        // Brings the bar back from where Start or HideHUD left it, bouncing over 1.2 seconds.
        topBarRT.DOMove(topBarOriPos, 1.2f).SetEase(Ease.OutBounce);
    }

    public void HideOptionButton()
    {
        OptionsButton.gameObject.SetActive(false);
        OptionsPanel.SetActive(false);
        // Reset so the next options click opens the panel again.
        curOptionsPanelShow = false;
    }

    public void ShowKeysPanel(bool show = true) 
    {
        keysPanel.SetActive(show);

        // All three slots are reset to locked first, because UpdateKey only ever unlocks slots.
        for (int i = 0; i < 3; i++)
        {
            unlockKeys[i].SetActive(false);
            lockedKeys[i].SetActive(true);
        }


        UpdateKey(false);
    }

    public void UpdateKey(bool anim = true)
    {
        int keyCount = Data_Game.instance.GetCurKeyCount();
        // Only three key slots exist, so a count of 5 shows three keys.
        if (keyCount > 3)
        {
            keyCount = 3;
        }

        for (int i = 0; i < keyCount; i++)
        {
            unlockKeys[i].SetActive(true);
            lockedKeys[i].SetActive(false);
        }

        if (keyCount > 0)
        {
            if (anim)
            {
                // The newest key is the last unlocked slot: with 2 keys, slot 1 shakes.
                Image icon = unlockKeys[keyCount - 1].GetComponent<Image>();
                if (icon && !keyIconAnimInProgress)
                {
                    keyIconAnimInProgress = true;

                    icon.rectTransform.DOShakeScale(0.3f, new Vector3(3, 3, 3), 10, 0f).onComplete = delegate
                    {
                        keyIconAnimInProgress = false;
                    };
                }
            }
        }
    }

    public override void Show()
    {
        if (HudPage != null)
            HudPage.SetActive(true);
    }

    public override void Hide()
    {
        if (HudPage != null)
            HudPage.SetActive(false);
    }
    #endregion

    #region Custom Event

    public enum BUTTON_TYPE
    {
        SETTINGS, SOUND, VIBRATE
    }

    public class UIHUDButtonClickEventArgs : EventArgs
    {
        public BUTTON_TYPE _type { get; set; }
    }
    #endregion
}
