/*
 * Runs the in-game overlay: it passes level and coin values to UI_HUD, blinks a warning image on a
 * fixed-step timer, and shows a short-lived "+N" coin label. It also sends a road-dot count label
 * flying to the star bar after each player move, and fills a power bar whose overflow starts an 8
 * second invincibility countdown. Show subscribes to PlayerControl's begin/end move events and
 * Hide removes the same handlers. The begin-move snapshot is what lets the end-move handler work
 * out how many road dots that one move collected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_InGamePage : UIPageBase {
    /// <summary>
    /// Seconds each blink state lasts; also the value the timer is reset to after every toggle.
    /// </summary>
    private static float warningShowDuration = 0.4f;
    public static UI_InGamePage instance;
    public GameObject InGamePage;
    [SerializeField] private Button clearDataBtn;

    //warning
    [SerializeField] private Image warning;
    /// <summary>
    /// Counts down in FixedUpdate. With a 0.02 s fixed step, 0.4 s takes 20 steps before the next
    /// toggle.
    /// </summary>
    private float timer = warningShowDuration; //闪烁间隔
    private bool waringInProgress;

    //add coins
    [SerializeField] private GameObject addCoinsGO;
    [SerializeField] private Text addCoinsText;

    //got road dot tips effect
    [SerializeField] private Text gotRoadDotTipPrefab;
    private int curGotRoadDotFlyingAnimCount;

    //power prgress bar
    [SerializeField] private Image powerProgressBarImg;
    [SerializeField] private Sprite progressBarImg1;
    [SerializeField] private Sprite progressBarImg2;
    /// <summary>
    /// Road dot count taken when a move begins, compared against the live count when it ends.
    /// </summary>
    private int curMovePhaseGotRDNum;
    private int curMovePhaseGotCoinNum;
    private PlayerControl playerControl;
    /// <summary>
    /// Tweened from 1 down to 0 over POWER_BUFF_DURATION and copied into the bar's fill each
    /// update.
    /// </summary>
    private float curProgressValue;
    const float POWER_BUFF_DURATION = 8f;

    protected override void Start() {
        pageType = UIPageMgr.PAGE_TYPE.IN_GAME;
        base.Start();
        instance = this;
        // Only the three stored keys are zeroed; the HUD text is not refreshed here.
        clearDataBtn.onClick.AddListener(() => {
            PlayerPrefs.SetInt("Level", 0);
            PlayerPrefs.SetInt("Coins", 0);
            PlayerPrefs.SetInt("Round", 0);
        });

        // UpdateLevelInfo forwards only the level, so the sub-level of 1 has no effect on the
        // display.
        UpdateLevelInfo(Data_Game.instance.GetCurDisplayLevel(), 1);
        UpdateCoinsInfo(Data_Game.instance.Coins);
    }

    private void FixedUpdate() {
        if (waringInProgress) {
            timer -= Time.fixedDeltaTime;
            if (timer <= 0) {
                // Flipping the active state each interval gives a full visible/hidden cycle of 0.8
                // s.
                warning.gameObject.SetActive(!warning.gameObject.activeSelf);
                timer = warningShowDuration;
            }
        }
    }

    public void UpdateLevelInfo(int level, int subLevel) {
        UI_HUD.instance.SetCurLevel(level);
    }

    public void UpdateCoinsInfo(int coins, bool anim = false) {
        UI_HUD.instance.SetCoins(coins, anim);
    }

    /// <summary>
    /// The image turns on at once, but timer keeps whatever value it had left, so the first toggle
    /// can come sooner than 0.4 s.
    /// </summary>
    public void ShowWarning() {
        waringInProgress = true;
        warning.gameObject.SetActive(true);
    }

    public void HideWarning() {
        waringInProgress = false;
        warning.gameObject.SetActive(false);
    }

    public void ShowAddCoinsText(int num) {
        addCoinsGO.SetActive(true);
        addCoinsText.text = "+ " + num;
        Invoke("HideAddCoinsText", 0.7f);
    }

    private void HideAddCoinsText() {
        addCoinsGO.SetActive(false);
    }

    private void AddGotRoasdDotAnimTip(int rdNum, Vector3 startPos) {
        // SetParent with worldPositionStays false below turns this position into a local offset of
        // 100, -100 inside "IngamePage".
        Vector3 pos = new Vector3(100, -100, 0);
        var clone = Instantiate<Text>(gotRoadDotTipPrefab, pos, Quaternion.identity);
        clone.text = rdNum.ToString();
        clone.transform.SetParent(GameObject.Find("IngamePage").transform,false);

        DoFlying(clone);
    }

    /// <summary>
    /// Without the star bar there is no target, so the label is discarded at once. Otherwise the
    /// label moves to the bar over 1 s. In parallel it fades in for 0.2 s, holds for 0.6 s and
    /// fades out for 0.2 s, so both sequences end at the same 1 s mark.
    /// </summary>
    private void DoFlying(Graphic graphic) {
        var targetGo = GameObject.Find("RoadDotStarBar");
        if (!targetGo) {
            //路点计数爆了 都飞完了
            Destroy(graphic.gameObject);
            return;
        }

        curGotRoadDotFlyingAnimCount++;
        var targetImage = targetGo.GetComponent<Image>();
        var rectTransform = graphic.rectTransform;
        // Alpha starts at 0 so the fade-in begins from invisible.
        Color oriColor = graphic.color;
        oriColor.a = 0;
        graphic.color = oriColor;

        var moveAnim = DOTween.Sequence();
        var fadeInAnim = DOTween.Sequence();

        //fly anim
        moveAnim.Append(rectTransform.DOMove(targetImage.rectTransform.position, 1f).SetEase(Ease.InCubic));
        //fadeIn and fadeOut anim
        Color color = new Color(oriColor.r, oriColor.g, oriColor.b, 1);
        Color color2 = new Color(oriColor.r, oriColor.g, oriColor.b, 0);
        var fadeInTweener = graphic.DOColor(color, 0.2f);
        var fadeOutTweener = graphic.DOColor(color2, 0.2f);
        fadeInAnim.Append(fadeInTweener);
        fadeInAnim.AppendInterval(0.6f);
        fadeInAnim.Append(fadeOutTweener);

        // Destruction is tied to the move sequence; the fade sequence finishes at the same time,
        // so the label is gone once both have run.
        moveAnim.onComplete = delegate() {
            Destroy(graphic.gameObject);
        };
    }

    public override void Show() {
        InGamePage.SetActive(true);
        // Hide removes these exact handlers, so each Show/Hide pair leaves no extra subscription
        // behind.
        PlayerControl.instance.playerBeginMoveEvent += OnPlayerBeginMove;
        PlayerControl.instance.playerEndMoveEvent += OnPlayerEndMove;
    }

    public override void Hide() {
        InGamePage.SetActive(false);
        PlayerControl.instance.playerBeginMoveEvent -= OnPlayerBeginMove;
        PlayerControl.instance.playerEndMoveEvent -= OnPlayerEndMove;
    }

    private void OnPlayerBeginMove(object sender, PlayerControl.PlayerMoveEventArgs e) {
        curMovePhaseGotRDNum = LevelControl.instance.curLevelRoadDots;
        curMovePhaseGotCoinNum = LevelControl.instance.curLevelCoins;
    }

    private void OnPlayerEndMove(object sender, PlayerControl.PlayerMoveEventArgs e) {
        // No label when the count stayed the same or fell. Example: 12 dots at move start and 15
        // at the end gives a label reading "3".
        if (LevelControl.instance.curLevelRoadDots <= curMovePhaseGotRDNum) return;
        int diffCount = LevelControl.instance.curLevelRoadDots - curMovePhaseGotRDNum;
        AddGotRoasdDotAnimTip(diffCount, e._curPos);
    }

    /// <summary>
    /// The player is looked up by tag only on first use and then cached. Points are ignored while
    /// IsInvincible returns true, so no second countdown starts during a buff. 100 points fill the
    /// bar: 70 + 40 = 110 gives 1.1. Image clamps that to a full bar and triggers the buff, and
    /// resetting to 0 discards the extra 10.
    /// </summary>
    public void UpdatePowerProgress(int pointAdded) {
        if (!playerControl) {
            playerControl = GameObject.FindGameObjectWithTag(Defines.TAG_PLAYER).GetComponent<PlayerControl>();
        }
        if (playerControl.IsInvincible()) return;


        LevelControl.instance.curLevelPowerPoint += pointAdded;
        float fillAmount = LevelControl.instance.curLevelPowerPoint / 100f;
        powerProgressBarImg.fillAmount = fillAmount;
        if (fillAmount >= 1.0f) {
            playerControl.BeginInvincible();
            LevelControl.instance.curLevelPowerPoint = 0;
            powerProgressBarImg.sprite = progressBarImg2;

            //8 s 倒计时
            curProgressValue = 1;
            // The tween drives curProgressValue from 1 to 0 over 8 s. Each update writes it to the
            // fill, and completion ends invincibility.
            DOTween
                .To(() => curProgressValue, x => curProgressValue = x, 0, POWER_BUFF_DURATION)
                .OnUpdate(delegate() {
                    UpdatePowerProgressBarValue(curProgressValue);
                })
                .OnComplete(delegate() {
                    OnPowerBuffTimeOut();
                });
        }
    }

    private void UpdatePowerProgressBarValue(float val) {
        powerProgressBarImg.fillAmount = val;
    }

    /// <summary>
    /// The points were already reset and the fill has reached 0, so the bar starts empty with its
    /// normal sprite.
    /// </summary>
    private void OnPowerBuffTimeOut() {
        playerControl.EndInvincible();
        powerProgressBarImg.sprite = progressBarImg1;
    }
}
