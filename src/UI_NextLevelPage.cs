/*
 * Runs the level-complete screen. Show asks ShopManager for the next skin unlocked by road dots.
 * An id of 0 opens normal mode, which credits the coins given to SetCurLevel at once. Any other id
 * opens road-dot collect mode, which plays a chain of steps: a progress-bar fill, a star-grade
 * pop-in, a count-up of the added coins, and then a Collect or Get It button. Either button flies
 * coins, credits and saves them, and then calls CheckNextPopUpItem. That method shows the
 * treasure-chest button, a hero-unlock tip, or the level-select page. Steps are chained through
 * DOTween onComplete callbacks and Invoke calls that use method names as strings, so renaming
 * those methods breaks the chain.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UI_NextLevelPage : UIPageBase
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static UI_NextLevelPage instance;
    public GameObject NextLevelPage;

    [SerializeField] Text curCoinsText;
    [SerializeField] Button openBoxButton;
    [SerializeField] RectTransform titleRT; //标题----继续挑战
    [SerializeField] RectTransform openChestBtnRT; //开启宝箱按钮
    [SerializeField] RectTransform tubeImageRT; //收集路点_特效 容器
    [SerializeField] RectTransform roadDotCollectPanelRT; //路点收集Panel
    [SerializeField] RectTransform normalPanelRT;// normal Panel
    [SerializeField] GameObject tubeGo; //收集路点_特效
    [SerializeField] Image progressBkImg; //百分比进度条
    [SerializeField] Image progressImg; //百分比进度条填充
    [SerializeField] Text progressText; //进度百分比
    [SerializeField] Button collectButton;
    [SerializeField] Button getItButton;
    [SerializeField] RectTransform collectButtonRT;
    [SerializeField] RectTransform getItButtonRT;
 
    [SerializeField] Text additionText;
    [SerializeField] Text totalCoinsText;
    [SerializeField] Text rdCollectionPanelCurAddCoinsText;
    [SerializeField] RectTransform gotSkinTitleImgRT;
    [SerializeField] RectTransform addedCoinBarRT;
    
    [SerializeField] Image coin2DPrefab; 

    [SerializeField] Image StarGradeImagePanel;
    [SerializeField] Image[] starGradeImageSlots;
    [SerializeField] RectTransform[] starGradeRTSlots;
    [SerializeField] Sprite goldStarSprite;
    [SerializeField] Sprite whiteStarSprite;
    [SerializeField] RectTransform platformRT;

    /// <summary>
    /// The original title and chest-button positions. Start records them before pushing the title
    /// up 5 units and the button down 5, and later tweens slide both back to these points.
    /// </summary>
    private Vector3 titleOriPos = Vector3.zero;
    private Vector3 openChestBtnOriPos = Vector3.zero;
    private int curLevel;
    /// <summary>
    /// When true, FixedUpdate counts timer down from 1.5 seconds of fixed time and then opens the
    /// level-select page.
    /// </summary>
    private bool aboutToNextLevel = false;
    float timer = 1.5f; //display duration
    private int curUnlockId;

    /// <summary>
    /// The start and target values for the animated coin counter in ShowCoinsAnim.
    /// </summary>
    private float mOldScore;
    private float newScore;
    private Sequence mScoreSequence;
    private Sequence btnanimSequence;


    private int curCoins;
    private Sequence animSequence;
    /// <summary>
    /// The skin being collected by road dots. 0 selects normal mode in Show.
    /// </summary>
    private int curRoadDotCollectSkinId;
    /// <summary>
    /// Set by OpenInRoadDotCollectMode. It decides whether DoShowButtons reveals Get It (true) or
    /// Collect (false).
    /// </summary>
    private bool curRoadDotCollectCompleted = false;
    private string curRoadDotCollectSkinAdditionDesc;

    /// <summary>
    /// The starting percentage. The progress tween overwrites it in place as it counts up.
    /// </summary>
    private int intStartProgressVal;
    /// <summary>
    /// The displayed coin total. DoGetCoinsAnim tweens it upward.
    /// </summary>
    private int coinsInitCount;
    /// <summary>
    /// How many saved road dots Get It removes. It is either this level's dots or only the part
    /// needed to reach the requirement.
    /// </summary>
    private int actualUsedRD = 0;

    private float curLevelRoadDotsCompleteRate;
    private int initCurLevelAddedCoins = 0;
 
  
    /// <summary>
    /// Extra reward coins, added with += in UpdateStarGradeImage and paid with the level coins by
    /// both buttons.
    /// </summary>
    private int curLevelExtraRewardCoins = 0;

    /// <summary>
    /// Counts finished star pop-ins. Each completion reveals the next of the three star slots.
    /// </summary>
    private int curGradeStarAnimIdx;

    protected override void Start()
    {
        pageType = UIPageMgr.PAGE_TYPE.LEVEL_COMPLETED;
        base.Start();
        instance = this;
        // Auto-kill is off, so the sequence survives after playing and ShowCoinsAnim can keep
        // appending tweens to it.
        mScoreSequence = DOTween.Sequence();
        mScoreSequence.SetAutoKill(false);
        openBoxButton.onClick.AddListener(() => { OpenTreasureChest(); });
        openBoxButton.gameObject.SetActive(false);

        titleOriPos = titleRT.position;
        openChestBtnOriPos = openChestBtnRT.position;

        //临时特殊处理
        titleRT.position = new Vector3(titleOriPos.x, titleOriPos.y + 5f, titleOriPos.z);
        openChestBtnRT.position = new Vector3(openChestBtnOriPos.x, openChestBtnOriPos.y - 5f, openChestBtnOriPos.z);


        // Both buttons stay hidden until DoShowButtons reveals one of them.
        collectButton.gameObject.SetActive(false);
        getItButton.gameObject.SetActive(false);

        collectButton.onClick.AddListener(() => { OnCollectButtonClicked(); });
        getItButton.onClick.AddListener(() => { OnGetItButtonClicked(); });
    }

    //Called By UI_HeroUnlockPage, check weather need to pop up openchest button
    public void CheckNextPopUpItem(bool noDelay=true)
    {
        // Checks in priority order: an openable chest first, then a new-item unlock tip, then the
        // level-select page.
        if (TreasureChestManager.GetInstance().IsOpenable())
        {
            // Chest mode reuses the road-dot panel but hides the progress bar, platform, stars and
            // both buttons, so only the chest button remains.
            roadDotCollectPanelRT.gameObject.SetActive(true);
            normalPanelRT.gameObject.SetActive(false);
            collectButton.gameObject.SetActive(false);
            getItButton.gameObject.SetActive(false);
            platformRT.gameObject.SetActive(false);
            progressBkImg.gameObject.SetActive(false);
            progressImg.gameObject.SetActive(false);
            StarGradeImagePanel.gameObject.SetActive(false);

            openBoxButton.gameObject.SetActive(true);


            // After the button slides back in 0.8s, it pulses forever: scale to 1.1 over 1.5s,
            // pause 0.1s, back to 1 over 1.5s, pause 0.1s. The return below leaves the
            // level-select page closed until the chest is handled.
            openChestBtnRT.DOMove(openChestBtnOriPos, 0.8f).SetEase(Ease.InOutCubic).onComplete = () =>
            {
                animSequence = DOTween.Sequence();
                animSequence.SetAutoKill(false);
                animSequence.Append(openChestBtnRT.DOScale(new Vector3(1.1f, 1.1f, 0f), 1.5f));
                animSequence.AppendInterval(0.1f);
                animSequence.Append(openChestBtnRT.DOScale(new Vector3(1f, 1f, 0f), 1.5f));
                animSequence.AppendInterval(0.1f);
                animSequence.SetLoops(-1);
            };

            return;
        }

        int unlockId; string infoTitle; string infoDesc;
        bool bNeedToShowTip = ShopManager.instance.IsNeedToShowNewItemUnlockTip(out unlockId, out infoTitle, out infoDesc);

        if (bNeedToShowTip)
        {
            collectButton.gameObject.SetActive(false);
            getItButton.gameObject.SetActive(false);
            curUnlockId = unlockId;
            // Control passes to UI_HeroUnlockPage, and this method stops here.
            UI_HeroUnlockPage.instance.Show(curUnlockId, infoTitle, infoDesc, 0); return;
        }

        // With the default true, the page switches at once. False, used by normal mode, defers the
        // switch to the FixedUpdate timer.
        if (noDelay)
        {
            ShowSelectLevelPage(); return;
        }

        aboutToNextLevel = true;
    }

    void DoGetCoinsAnim(int coinsCount)
    {
        Image coinBar = GameObject.Find("Coin_Image").GetComponent<Image>();
        int actualAnimCoinsCount = coinsCount;

        // The visual count is always 15 coins, whatever coinsCount is. The credited amount still
        // uses coinsCount.
        actualAnimCoinsCount = 15;
        Sequence mCoinFlySequence1 = DOTween.Sequence();

        for (int i = 0; i < actualAnimCoinsCount; i++)
        {
            //set a random position
            Vector3 randomPos = new Vector3(UnityEngine.Random.Range(-200f, 200f), 300f, 0f);
            Image coinImage = Instantiate(coin2DPrefab, randomPos, Quaternion.identity);

            // Parented with worldPositionStays false, and then moved straight onto the added-coin
            // bar. The random spawn point is therefore replaced.
            coinImage.GetComponent<Transform>().SetParent(GameObject.Find("NextLevelPage").GetComponent<Transform>(), false);

            coinImage.rectTransform.position = addedCoinBarRT.position;
            // Each coin scatters within ±1.1 x and ±1.3 y of the bar and bounces there in
            // 0.3–0.6s. It then flies to Coin_Image in 0.3–0.5s and is destroyed.
            Vector3 tarPos = new Vector3(addedCoinBarRT.position.x + UnityEngine.Random.Range(-1.1f, 1.1f), addedCoinBarRT.position.y + UnityEngine.Random.Range(-1.3f, 1.3f), addedCoinBarRT.position.z);

            float duration1 = UnityEngine.Random.Range(0.3f, 0.6f);

            Tweener coinMOveTweener1 = coinImage.rectTransform.DOMove(tarPos, duration1);
            coinMOveTweener1.SetEase(Ease.OutBounce);

            coinMOveTweener1.onComplete = delegate ()
            {
                float duration2 = UnityEngine.Random.Range(0.3f, 0.5f);

                Vector3 tarPos2 = new Vector3(coinBar.rectTransform.position.x, coinBar.rectTransform.position.y, coinBar.rectTransform.position.z);
                Tweener coinMOveTweener2 = coinImage.rectTransform.DOMove(tarPos2, duration2);

                // The IsInvoking check keeps a single repeating sound every 0.18s, even though up
                // to 15 coins reach this point.
                if (!IsInvoking("PlayFlyingCoinsSFX"))
                    InvokeRepeating("PlayFlyingCoinsSFX", 0, 0.18f);

                coinMOveTweener2.onComplete = () => { Destroy(coinImage.gameObject); };
            };

            // Join runs all first-stage tweens in parallel, so the sequence ends when the slowest
            // one does (at most 0.6s).
            mCoinFlySequence1.Join(coinMOveTweener1);

            // Reassigned on every iteration with the same body, so only one callback is kept.
            // CancelInvoke stops every pending Invoke on this component, including the coin sound.
            // CheckNextPopUpItem then follows 0.4s later.
            mCoinFlySequence1.onComplete = () =>
            {
                addedCoinBarRT.DOScale(new Vector3(0f, 0f, 0f), 0.3f);

                CancelInvoke();
                Invoke("GetCoinsAnimDone", 0.4f);
            };
        }

        // Counts the shown total up over 1s. For example, 120 with coinsCount 35 ends at 155.
        DOTween.To(() => coinsInitCount, x => coinsInitCount = x, coinsInitCount + coinsCount, 1f).OnUpdate(() =>
        { UpdateTotalCoinsText(coinsInitCount); });

        // Coins are credited and saved when the animation starts, not when it ends.
        Data_Game.instance.AddCoins(coinsCount);
        Data_Game.instance.SaveData();
    }

    void PlayFlyingCoinsSFX()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.OPENBOX_FLYING_COINS);
    }

    void UpdateTotalCoinsText(int count)
    {
        totalCoinsText.text = count.ToString();
    }

    void GetCoinsAnimDone()
    {
        CheckNextPopUpItem();
    }

    void OnCollectButtonClicked()
    {
        // Disabling the button stops a second click from crediting coins again.
        collectButton.interactable = false;
        // The collection is not finished, so this level's dots are added to the saved progress and
        // the RoadDots pool is cleared.
        Data_Game.instance.curCollectedRoadDots += LevelControl.instance.curLevelRoadDots;
        Data_Game.instance.RoadDots = 0;
        Data_Game.instance.SaveData();

        DoGetCoinsAnim(LevelControl.instance.curLevelCoins + curLevelExtraRewardCoins);
    }

    void OnGetItButtonClicked()
    {
        getItButton.interactable = false;
        // The skin requirement is met, so progress restarts at 0. Only the dots actually needed
        // are removed from RoadDots, and the new skin is equipped.
        Data_Game.instance.curCollectedRoadDots = 0;
        Data_Game.instance.RoadDots -= actualUsedRD;
        Data_Game.instance.SaveData();
        DoGetCoinsAnim(LevelControl.instance.curLevelCoins + curLevelExtraRewardCoins);
        ShopManager.instance.SetCurUse(curRoadDotCollectSkinId);
    }

    void OpenTreasureChest()
    {
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.CHEST_BOX);
    }

    void ShowSelectLevelPage()
    {
        Hide();
        Data_Game.instance.SaveData();
        // Flags the level-select page to reload the scene when it starts.
        UI_SelectLevelPage.instance.SetReloadSceneWhenStart(true);
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.SELECT_LEVEL);
    }

    void GotoNextlevel()
    {
        // Loads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    void FixedUpdate()
    {
        if (aboutToNextLevel)
        {
            timer -= Time.fixedDeltaTime;

            if (timer<=0f) { ShowSelectLevelPage(); aboutToNextLevel = false;  }
        }
    }

    /// <summary>
    /// Sets the current level and something with the current level.
    /// </summary>
    /// <param name="curLevel">Current level.</param>
    /// <param name="curCoins">Current coins.</param>
    public void SetCurLevel(int curLevel, int curCoins)
    {
        // curCoins is credited in normal mode. newScore becomes the target of the next
        // ShowCoinsAnim.
        this.curLevel = curLevel;
        UI_HUD.instance.SetCoins(Data_Game.instance.Coins, false);
        UI_HUD.instance.SetCurLevel(this.curLevel);
        this.curCoins = curCoins;
        newScore = curCoins;
    }

    public void ShowCoinsAnim()
    {
        // Appends a 0.4s tween from mOldScore to newScore that shows floored values, for example 0
        // to 50. The next call then starts from 50.
        mScoreSequence.Append(DOTween.To((value) =>
        {
            double floored = Math.Floor(value);
            curCoinsText.text = floored.ToString();
        }, mOldScore, newScore, 0.4f));

        mOldScore = newScore;
    }

    void SetProgressImages()
    {
        // Loads "skins/<id>_1" as the background and "_2" as the fill. DoShowButtons swaps in "_3"
        // when the collection completes.
        string file1Name = "skins/" + curRoadDotCollectSkinId + "_1";
        string file2Name = "skins/" + curRoadDotCollectSkinId + "_2";

        Sprite sp1 = Resources.Load<Sprite>(file1Name);
        Sprite sp2 = Resources.Load<Sprite>(file2Name);

        progressBkImg.sprite = sp1;
        progressBkImg.SetNativeSize();

        progressImg.sprite = sp2;
        progressImg.SetNativeSize();
    }

    void UpdateStarGradeImage()
    {
        // Hidden here, and revealed by CollectAnimCompleted. The first curRoadDotStarGrade slots
        // turn gold, so the grade must not exceed starGradeImageSlots.Length.
        StarGradeImagePanel.gameObject.SetActive(false);

        for (int i = 0; i < LevelControl.instance.curRoadDotStarGrade; i++)
        {
            starGradeImageSlots[i].sprite = goldStarSprite;
        }

        curLevelExtraRewardCoins += LevelControl.instance.GetLevelCompletedRewardCoins();
    }

    void OpenInRoadDotCollectMode(int roadDotRequired)
    {
        UpdateStarGradeImage();
        int flightRoadDot = LevelControl.instance.curLevelRoadDots;
        int curCollectedRoadDots = Data_Game.instance.curCollectedRoadDots;

        // With no saved progress, the start is taken as RoadDots minus this level's dots.
        if (curCollectedRoadDots == 0)
        {
            curCollectedRoadDots = Data_Game.instance.RoadDots - flightRoadDot;
        }

        // Example: 100 required, 40 collected and 25 from this level gives 40% rising to 65%. With
        // 90 collected, the total of 115 reaches the requirement: completed, end 100%, and
        // actualUsedRD becomes 10.
        float startProgressVal = (float)curCollectedRoadDots / (float)roadDotRequired;
        // Only the start is clamped here. The end is clamped to 1 only in the completed branch.
        if (startProgressVal > 1f) startProgressVal = 1f;

        progressImg.fillAmount = startProgressVal;
        intStartProgressVal = Mathf.FloorToInt(startProgressVal * 100f);
        string percentStr1 = intStartProgressVal + "%";
        progressText.text = percentStr1;

        int remainRoadDots = curCollectedRoadDots + flightRoadDot;
        float endProgressVal = (float)remainRoadDots / (float)roadDotRequired;

        actualUsedRD = flightRoadDot;

        if (remainRoadDots >= roadDotRequired)
        {
            curRoadDotCollectCompleted = true;
            endProgressVal = 1f;
            actualUsedRD = roadDotRequired - curCollectedRoadDots;
        }
        else
        {
            curRoadDotCollectCompleted = false;
        }

        SetProgressImages();

        additionText.text = curRoadDotCollectSkinAdditionDesc;

        normalPanelRT.gameObject.SetActive(false);
        roadDotCollectPanelRT.gameObject.SetActive(true);
        tubeImageRT.gameObject.SetActive(true);
        // The tube slides down 1.5 units in 0.6s. Auto-kill is off so that CollectAnimCompleted
        // can play it backwards.
        Vector3 tarPos = new Vector3(tubeImageRT.position.x, tubeImageRT.position.y - 1.5f, tubeImageRT.position.z);
        rdCollectionPanelCurAddCoinsText.text = "+" + LevelControl.instance.curLevelCoins.ToString();

        Tweener tMove = tubeImageRT.DOMove(tarPos, 0.6f).SetEase(Ease.InOutCirc);
        tMove.SetAutoKill(false);
        tMove.onComplete = () =>
        {
            // After the slide, the fill and the percentage both animate over 1s while the
            // particles play. CollectAnimCompleted follows 1s later.
            int intEndProgressVal = Mathf.FloorToInt(endProgressVal * 100f);
            progressImg.DOFillAmount(endProgressVal, 1f);

            DOTween.To(() => intStartProgressVal, x => intStartProgressVal = x, intEndProgressVal, 1f).OnUpdate(() =>
            { UpdateProgressText(intStartProgressVal); });


            tubeGo.SetActive(true);
            ParticleSystem[] pss = tubeGo.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem tPs in pss)
            {
                tPs.Play();
            }

            Invoke("CollectAnimCompleted", 1f);
        };
    }

    void UpdateProgressText(int progress)
    {
        progressText.text = progress + "%";
    }

    void DoButtonShowAnim(GameObject buttonGo)
    {
        RectTransform rt = buttonGo.GetComponent<RectTransform>();
        // Without a RectTransform, the button is never activated.
        if (!rt) return;

        // Pops from 0.1 to full size in 0.4s and then starts the same endless pulse used by the
        // chest button. Each call overwrites btnanimSequence.
        rt.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        buttonGo.SetActive(true);

        rt.DOScale(new Vector3(1f, 1f, 1f), 0.4f).SetEase(Ease.OutBounce).onComplete = () =>
         {
             btnanimSequence = DOTween.Sequence();
             btnanimSequence.SetAutoKill(false);
             btnanimSequence.SetLoops(-1);
             btnanimSequence.Append(rt.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1.5f));
             btnanimSequence.AppendInterval(0.1f);
             btnanimSequence.Append(rt.DOScale(new Vector3(1f, 1f, 1f), 1.5f));
             btnanimSequence.AppendInterval(0.1f);
         };
    }

    void DoButtonScaleLoopAnim()
    {
    }

    void AnimShowCollectButton()
    {
        DoButtonShowAnim(collectButton.gameObject);
    }

    void AnimSHowGetItButton()
    {
        DoButtonShowAnim(getItButton.gameObject);
    }

    void DoShowButtons()
    {       
        // Completed: the title pops in, the fill and percentage are hidden, and the background
        // becomes the "_3" image, raised 0.27 and scaled from 0.1 to 1.5. Get It appears after
        // 0.5s. Otherwise Collect appears after 0.5s.
        if (curRoadDotCollectCompleted)
        {
            gotSkinTitleImgRT.gameObject.SetActive(true);

            gotSkinTitleImgRT.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f).SetEase(Ease.InElastic).onComplete
                = () => { gotSkinTitleImgRT.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.InBounce); };

            progressImg.gameObject.SetActive(false);

            RectTransform rt = progressBkImg.gameObject.GetComponent<RectTransform>();
            rt.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            rt.position = new Vector3(rt.position.x, rt.position.y + 0.27f, rt.position.z);
            string file3Name = "skins/" + curRoadDotCollectSkinId + "_3";
            Sprite sp3 = Resources.Load<Sprite>(file3Name);
            progressBkImg.sprite = sp3;
            rt.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f);

            progressText.gameObject.SetActive(false);
            Invoke("AnimSHowGetItButton", 0.5f); ;
        }
        else
        {
            Invoke("AnimShowCollectButton", 0.5f);
        }
    }

    void CollectAnimCompleted()
    {
        // Reverses the tube's slide-in, which works because that tween was kept alive.
        tubeImageRT.DOPlayBackwards();

        //moveup progress bk bar
        if (!curRoadDotCollectCompleted)
        {
            // Lifts the bar and platform 1 unit only when the collection is unfinished. The
            // completed layout is handled by DoShowButtons.
            progressBkImg.rectTransform.DOMoveY(progressBkImg.rectTransform.position.y + 1.0f, 0.5f);
            platformRT.DOMoveY(platformRT.position.y + 1.0f, 0.5f);
        }

        StarGradeImagePanel.rectTransform.position = new Vector3(StarGradeImagePanel.rectTransform.position.x, StarGradeImagePanel.rectTransform.position.y + 0.6f, StarGradeImagePanel.rectTransform.position.z);

        addedCoinBarRT.position = new Vector3(addedCoinBarRT.position.x, addedCoinBarRT.position.y + 0.5f, addedCoinBarRT.position.z);

        // The loop assumes at least three star slots. Each starts at 3.01 scale and hidden, and
        // only the first is shown before the sequence plays.
        for (int i = 0; i < 3; i++)
        {
            starGradeRTSlots[i].localScale = new Vector3(3.01f, 3.01f, 3.01f);
            starGradeRTSlots[i].gameObject.SetActive(false);
        }

        starGradeRTSlots[0].gameObject.SetActive(true);

        StarGradeImagePanel.gameObject.SetActive(true);

        Sequence gradeStarSeq = DOTween.Sequence();

        // Appended tweens play one after another at 0.15s each. Each completion raises
        // curGradeStarAnimIdx and shows the next slot: after the first, index 1 is shown; after
        // the third, the index is 3 and nothing more is shown.
        for (int i = 0; i < 3; i++)
        {
            Tweener tScale = starGradeRTSlots[i].DOScale(new Vector3(1f, 1f, 1f), 0.15f);
            tScale.SetEase(Ease.OutBounce);

            tScale.onComplete = () => {
                curGradeStarAnimIdx++;
                if ( curGradeStarAnimIdx < 3 ) starGradeRTSlots[ curGradeStarAnimIdx].gameObject.SetActive(true);
            };
            
            gradeStarSeq.Append(tScale);
        }

        // After the stars, the coin bar pops to 1.2. The "+" text counts from the level coins to
        // level coins plus extra in 0.5s (30 + 20 shows "+50"), while the buttons begin appearing
        // at the same moment.
        gradeStarSeq.onComplete = () =>
        {
            addedCoinBarRT.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            addedCoinBarRT.gameObject.SetActive(true);

            addedCoinBarRT.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.4f).SetEase(Ease.OutBounce).onComplete = () =>
            {
              
                initCurLevelAddedCoins = LevelControl.instance.curLevelCoins;

                int endCoinsCount = initCurLevelAddedCoins + curLevelExtraRewardCoins;
        
                DOTween.To(() => initCurLevelAddedCoins, x => initCurLevelAddedCoins = x, endCoinsCount, 0.5f).OnUpdate(() =>
                { UpdateCurLevelAddedCoins(initCurLevelAddedCoins); });

                DoShowButtons();
            };
        };
    }

    void UpdateCurLevelAddedCoins(int curValue)
    {
       rdCollectionPanelCurAddCoinsText.text = "+" + curValue.ToString();
    }

    void OpenInNormalMode()
    {
        // Skips all road-dot UI. It credits curCoins straight away and uses the delayed page
        // switch.
        normalPanelRT.gameObject.SetActive(true);
        roadDotCollectPanelRT.gameObject.SetActive(false);
        ShowCoinsAnim();
        Data_Game.instance.AddCoins(curCoins);
        Data_Game.instance.SaveData();

        CheckNextPopUpItem(false);
    }

    public override void Show()
    {
        //should do first
        NextLevelPage.SetActive(true);

        // Snapshot taken before any coins are credited. DoGetCoinsAnim counts up from this value.
        totalCoinsText.text = Data_Game.instance.Coins.ToString();
        coinsInitCount = Data_Game.instance.Coins;

        titleRT.DOMove(titleOriPos, 1f).SetEase(Ease.OutBounce);

        int rdRequired = 0;
        // rdRequired and the addition text come back through out parameters. An id of 0 means
        // normal mode.
        curRoadDotCollectSkinId = ShopManager.instance.GetCurNeedToBeUnlockSkinIdByRoadDots(out rdRequired, out curRoadDotCollectSkinAdditionDesc);

        if ( curRoadDotCollectSkinId == 0)
        {
            OpenInNormalMode();
            return;
        }

        OpenInRoadDotCollectMode(rdRequired);
    }

    public override void Hide()
    {
        //should do last
        NextLevelPage.SetActive(false);
    }
}
