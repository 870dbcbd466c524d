/*
 * Tracks the current level's run and decides how it ends. Pickups call AddRoadDots, AddCoins,
 * GotKey and GotCheckPoint, which add to per-level counts and refresh the HUD. GotTrap ends the
 * run as failed. GotEndPoint commits the level's coins and road dots to Data_Game, then after 0.8
 * s starts the black-hole effect, which 1.2 s later calls GotoNextLevel to fade to black and show
 * the completed page. Other scripts reach this component through the static instance set in Start,
 * and Unity's pause, focus and quit callbacks are passed on as show, hide and exit events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;
public class LevelControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start; KeyControl and other scripts call through it.
    /// </summary>
    public static LevelControl instance;
    private int curGotCheckPointCnt = 0;

    [HideInInspector]
    public int curLevelCoins = 0;

    [HideInInspector]
    public int curLevelRoadDots = 0;

    [HideInInspector]
    public int curLevelTotalRoadDots = 0;

    [SerializeField]
    private GameObject completedLevelBlackHoleFx;
    /// <summary>
    /// Spawned black-hole instance; GotoNextLevel hides it before fading.
    /// </summary>
    private GameObject completedLevelBlackHoleFxCopy;

    [SerializeField]
    private Image turnIntoBlackImg;

    public event EventHandler<EventArgs> GameAppShowEvent;
    public event EventHandler<EventArgs> GameAppHideEvent;
    public event EventHandler<EventArgs> GameAppExitEvent;

    private List<GameObject> checkPoints = new List<GameObject>();
    public int curDisplayLevel = 1;
    public int curAttachedRoadDotCount = 0;
    /// <summary>
    /// Star grade 1–3; it stays at the default 0 until 30% of the dots are collected.
    /// </summary>
    public int curRoadDotStarGrade;
    enum SCENE_ANIMATION_PHASE
    {
        INIT,
        DOING,
        END
    }

    public bool playerSmallColliderTouchWall = false;
    SCENE_ANIMATION_PHASE sceneAminationPhase = SCENE_ANIMATION_PHASE.INIT;
    [HideInInspector]
    public int curLevelPowerPoint = 0;

    BMSCtrler bmsCtrler;

    /// <summary>
    /// Disposes the BMSCtrler created in Start.
    /// </summary>
    private void OnDestroy()
    {
        bmsCtrler.Dispose();
    }

    void Start()
    {
        instance = this;

        bmsCtrler = new BMSCtrler(Data_Game.instance.UUID, Application.version);

        // Caches every checkpoint-tagged object present when Start runs.
        GameObject[] cpoints = GameObject.FindGameObjectsWithTag(Defines.TAG_CHECKPOINT);
        if (cpoints != null)
        {
            foreach (var checkPoint in cpoints)
            {
                checkPoints.Add(checkPoint);
            }
        }
    }

    /// <summary>
    /// Maps the collected fraction to a grade: at least 0.8 gives 3, at least 0.5 gives 2, at least
    /// 0.3 gives 1, and below 0.3 the grade is left as it is. Returns true only when the grade
    /// changes. For example, 8 of 10 dots gives 0.8 and grade 3, which returns true unless the
    /// grade was already 3.
    /// </summary>
    public bool UpdateRoadDotStarGrade()
    {
        bool ret = false;
        // This is float division: with a total of zero, 0/0 is NaN and fails every threshold,
        // while any positive count gives infinity and grade 3.
        float percent = (float)curLevelRoadDots / (float)curLevelTotalRoadDots;
        if (percent >= 0.8f)
        {
            if (curRoadDotStarGrade != 3)
            {
                ret = true;
            }
            curRoadDotStarGrade = 3;
        }
        else
        if (percent >= 0.5f)
        {
            if (curRoadDotStarGrade != 2)
            {
                ret = true;
            }
            curRoadDotStarGrade = 2;
        }
        else
        if (percent >= 0.3f)
        {
            if (curRoadDotStarGrade != 1)
            {
                ret = true;
            }
            curRoadDotStarGrade = 1;
        }
        return ret;
    }

    /// <summary>
    /// Only a change of star grade updates the HUD star and advances the background gradient; the
    /// HUD total shows saved dots plus this level's dots.
    /// </summary>
    public void AddRoadDots(int num)
    {
        curLevelRoadDots += num;
        UI_InGamePage.instance.UpdatePowerProgress(num);
        if (UpdateRoadDotStarGrade())
        {
            UI_HUD.instance.UpdateRoadDotStar(curRoadDotStarGrade);
            GradientBKMgr.GetInstance().StepAheadOne();
            GameObject.FindGameObjectWithTag("GradientBKImage").GetComponent<UIGradient>().ChangeGradient(GradientBKMgr.GetInstance().nextUseCfgFileId, GradientBKMgr.GetInstance().nextUseOffset, true);
        }
        UI_HUD.instance.SetRoadDots(Data_Game.instance.RoadDots + curLevelRoadDots);
    }

    public void AddCoins(int num)
    {
        // The total is read before this level's coins are added, so the display shows the saved
        // total plus curLevelCoins.
        int curTotalCoins = Data_Game.instance.GetCoins();
        int actualAddNum = Data_Game.instance.GetActualCoins(num);
        curLevelCoins += actualAddNum;
        UI_InGamePage.instance.UpdateCoinsInfo(curTotalCoins + curLevelCoins, true);
    }

    /// <summary>
    /// Ends the run as failed: logs it with this level's coins, starts the restart countdown,
    /// saves, and swaps the in-game page for the failed page. Unlike GotEndPoint, it does not add
    /// this level's coins or dots to Data_Game.
    /// </summary>
    public void GotTrap()
    {
        GAStatistic.LogProgression(GAStatistic.PHASE.FAILED, Data_Game.instance.GetCurDisplayLevel(), curLevelCoins);
        UI_RestartPage.instance.StartCountDowning();
        Data_Game.instance.SaveData();
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.LEVEL_FAILED);
        UI_HUD.instance.HideHUD();
        UIPageMgr.GetInstance().HidePage(UIPageMgr.PAGE_TYPE.IN_GAME);
        PlayerControl.instance.StopGame();
    }

    private void StartBlackHoleFX()
    {
        DoBlackHoleFx2();
    }

    /// <summary>
    /// Reached from DoBlackHoleFx2 through Invoke. The save, the page change and stopping the
    /// player wait until the overlay has faded to 0.9 alpha over 0.4 s.
    /// </summary>
    public void GotoNextLevel()
    {
        if (completedLevelBlackHoleFxCopy)
            completedLevelBlackHoleFxCopy.SetActive(false);
        turnIntoBlackImg.gameObject.SetActive(true);
        turnIntoBlackImg.DOFade(0.9f, 0.4f).onComplete = () =>
        {
            Data_Game.instance.SaveData();
            UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.LEVEL_COMPLETED);
            UIPageMgr.GetInstance().HidePage(UIPageMgr.PAGE_TYPE.IN_GAME);
            PlayerControl.instance.StopGame();
        };
    }

    private void PlayWin2SFX()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.WIN1);
    }

    public void GotEndPoint()
    {
        GradientBKMgr.GetInstance().SaveProgress();
        GAStatistic.LogProgression(GAStatistic.PHASE.COMPLETED, Data_Game.instance.GetCurDisplayLevel(), curLevelCoins);

        PlayFireworks();
        // Both run 0.8 s after the fireworks start; StartBlackHoleFX then schedules GotoNextLevel
        // 1.2 s later, about 2 s after the end point is reached.
        Invoke("PlayWin2SFX", 0.8f);
        Invoke("StartBlackHoleFX", 0.8f);
        // The level is read before AddLevel, so the next-level page shows the level just finished.
        int tmpCurLevel = Data_Game.instance.GetCurDisplayLevel();
        Data_Game.instance.AddCurCoinsTotalCountForKeysGot(curLevelCoins);
        Data_Game.instance.AddLevel();
        Data_Game.instance.AddRoadDots(curLevelRoadDots);
        Data_Game.instance.SaveData();
        UI_NextLevelPage.instance.SetCurLevel(tmpCurLevel, curLevelCoins);
        UI_HUD.instance.HideHUD();
    }

    /// <summary>
    /// Counts the checkpoint and destroys the object passed in.
    /// </summary>
    public void GotCheckPoint(GameObject checkPoint)
    {
        curGotCheckPointCnt++;
        Destroy(checkPoint);
    }

    public void FollowingDogAppear()
    {
        UI_InGamePage.instance.ShowWarning();
    }

    public void FollowingDogDisappear()
    {
        UI_InGamePage.instance.HideWarning();
    }

    /// <summary>
    /// Called by KeyControl when its fly-in ends; it saves at once instead of waiting for the level
    /// to end.
    /// </summary>
    public void GotKey()
    {
        Data_Game.instance.AddKey(1);
        Data_Game.instance.SaveData();
        TreasureChestManager.GetInstance().SetLevelKeyGot(curDisplayLevel);
        UI_HUD.instance.UpdateKey(true);
    }

    /// <summary>
    /// Spawns the effect at the end point at height 1.2, gathers the children named RoadDot under
    /// the player's "player" child, hides the player, and tweens each dot out and into the hole.
    /// Returns early without scheduling GotoNextLevel if the end point, player or main camera isn't
    /// found.
    /// </summary>
    private void DoBlackHoleFx2()
    {
        GameObject endPoint = GameObject.FindGameObjectWithTag(Defines.TAG_ENDPOINT);
        if (!endPoint)
        {
            return;
        }
        GameObject player = GameObject.FindGameObjectWithTag(Defines.TAG_PLAYER);
        if (!player)
        {
            return;
        }
        GameObject mainCamera = GameObject.FindGameObjectWithTag(Defines.TAG_MAIN_CAMERA);
        if (!mainCamera)
        {
            return;
        }
        Vector3 positionWithHeight = new Vector3(endPoint.transform.position.x, 1.2f, endPoint.transform.position.z);

        GameObject go = completedLevelBlackHoleFxCopy = Instantiate(completedLevelBlackHoleFx);
        go.SetActive(true);
        go.transform.position = positionWithHeight;
        List<Transform> roadDots = new List<Transform>();
        Transform pl = player.transform.Find("player");
        var count = pl.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform t = pl.GetChild(i);
            if (!t.gameObject.name.Equals("RoadDot"))
            {
                continue;
            }
            roadDots.Add(t);
        }

        // The dots are still children at this point and go inactive with the player until
        // SetParent(null) below takes them out of its hierarchy.
        player.transform.gameObject.SetActive(false);
        foreach (var r in roadDots)
        {
            r.GetComponent<RoadDotControl>().SetInvalid();
            r.SetParent(null);
            Sequence seq = DOTween.Sequence();

            // The int overload of Range excludes its maximum, so the rise is a whole 3 to 7 units,
            // while x varies by ±8 and z by ±13.
            Vector3 tmpPos = new Vector3(r.position.x + UnityEngine.Random.Range(-8f, 8f), r.position.y + UnityEngine.Random.Range(3, 8), r.position.z + UnityEngine.Random.Range(-13f, 13f));
            float tmpTime = UnityEngine.Random.Range(0.2f, 0.8f);
            seq.Append(r.DOMove(tmpPos, tmpTime));
            seq.Join(r.DOScale(new Vector3(1.5f, 1.5f, 1.5f), tmpTime));

            // Each sequence bursts out growing to 1.5, pauses 0.2 s, then flies into the hole
            // shrinking to 0.1, taking 0.6 to 1.8 s in all.
            seq.AppendInterval(0.2f);

            float tmpTime2 = UnityEngine.Random.Range(0.2f, 0.8f);
            seq.Append(r.DOMove(positionWithHeight, tmpTime2));
            seq.Join(r.DOScale(new Vector3(0.1f, 0.1f, 0.1f), tmpTime2));
        }

        // At 1.2 s, dots with longer sequences (up to 1.8 s) can still be moving when the fade
        // starts.
        Invoke("GotoNextLevel", 1.2f);
    }

    private void PlayFireworks()
    {
        GameObject player = GameObject.FindGameObjectWithTag(Defines.TAG_PLAYER);
        player.GetComponent<PlayerControl>().PlayLevelCompletedFX2();
    }

    /// <summary>
    /// Spawns the same effect. With dontMoving it returns before scheduling GotoNextLevel.
    /// Otherwise it takes RoadDot children directly from the player's transform without hiding the
    /// player and schedules GotoNextLevel at 1.8 s, the longest possible dot sequence.
    /// </summary>
    private void DoBlackHoleFx(bool dontMoving = false)
    {
        GameObject endPoint = GameObject.FindGameObjectWithTag(Defines.TAG_ENDPOINT);
        if (!endPoint)
        {
            return;
        }
        GameObject player = GameObject.FindGameObjectWithTag(Defines.TAG_PLAYER);
        if (!player)
        {
            return;
        }
        GameObject mainCamera = GameObject.FindGameObjectWithTag(Defines.TAG_MAIN_CAMERA);
        if (!mainCamera)
        {
            return;
        }
        Vector3 positionWithHeight = new Vector3(endPoint.transform.position.x, 1.2f, endPoint.transform.position.z);

        GameObject go = completedLevelBlackHoleFxCopy = Instantiate(completedLevelBlackHoleFx);
        go.SetActive(true);
        go.transform.position = positionWithHeight;
        if (dontMoving)
        {
            return;
        }

        List<Transform> roadDots = new List<Transform>();
        var count = player.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform t = player.transform.GetChild(i);
            if (!t.gameObject.name.Equals("RoadDot"))
            {
                continue;
            }
            roadDots.Add(t);
        }

        foreach (var r in roadDots)
        {
            r.GetComponent<RoadDotControl>().SetInvalid();
            r.SetParent(null);
            Sequence seq = DOTween.Sequence();

            Vector3 tmpPos = new Vector3(r.position.x + UnityEngine.Random.Range(-8f, 8f), r.position.y + UnityEngine.Random.Range(3, 8), r.position.z + UnityEngine.Random.Range(-13f, 13f));
            float tmpTime = UnityEngine.Random.Range(0.2f, 0.8f);
            seq.Append(r.DOMove(tmpPos, tmpTime));
            seq.Join(r.DOScale(new Vector3(1.5f, 1.5f, 1.5f), tmpTime));

            seq.AppendInterval(0.2f);

            float tmpTime2 = UnityEngine.Random.Range(0.2f, 0.8f);
            seq.Append(r.DOMove(positionWithHeight, tmpTime2));
            seq.Join(r.DOScale(new Vector3(0.1f, 0.1f, 0.1f), tmpTime2));
        }

        Invoke("GotoNextLevel", 1.8f);
    }

    /// <summary>
    /// Builds a new LevelRewardsData on each call and looks up this component's curDisplayLevel,
    /// not Data_Game's GetCurDisplayLevel used elsewhere.
    /// </summary>
    public int GetLevelCompletedRewardCoins()
    {
        LevelRewardsData levelRewardsData = new LevelRewardsData();
        levelRewardsData.Init();
        return levelRewardsData.GetLevelRewards(curDisplayLevel);
    }

    private void OnAppShow()
    {
        this.GameAppShowEvent?.Invoke(this, EventArgs.Empty);
    }

    private void OnAppHide()
    {
        this.GameAppHideEvent?.Invoke(this, EventArgs.Empty);
    }

    private void OnAppExit()
    {
        this.GameAppExitEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Pause and focus each raise events independently, so a subscriber may get repeated hide or
    /// show events for one switch.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            OnAppHide();
        }
        else
        {
            OnAppShow();
        }
    }

    private void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            OnAppHide();
        }
        else
        {
            OnAppShow();
        }
    }

    private void OnApplicationQuit()
    {
        OnAppExit();
    }

    /// <summary>
    /// True on even display levels: level 4 gives 4 % 2 == 0 and true, while level 3 gives false.
    /// </summary>
    public bool IsNeedToPlayVideoAD()
    {
        return (Data_Game.instance.GetCurDisplayLevel() % 2 == 0);
    }
}
