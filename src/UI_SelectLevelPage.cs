/*
 * The level select page: one ChapterItem per chapter of LEVEL_NUM_IN_CHAPTER levels of Data_Game's
 * level list, built when the page shows. Chapters before the player's are done, the player's shows
 * its progress and a start button, later ones are locked (ChapterItem.Init). The start button
 * comes back through OnStartGame: after a completed level (SetReloadSceneWhenStart(true)) scene 0
 * is loaded again, which builds the next level; otherwise the level already in the scene starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_SelectLevelPage : UIPageBase
{
    public static UI_SelectLevelPage instance;

    const int LEVEL_NUM_IN_CHAPTER = 10;

    [SerializeField] private GameObject SelectLevelPage;
    [SerializeField] private GameObject chaptersContent; //章节列表容器
    [SerializeField] private ChapterItem chapterItemPrefab;

    private bool reloadSceneWhenStart = false;
    private List<ChapterItem> chapterItems = new List<ChapterItem>();

    void Awake()
    {
        instance = this;
    }

    protected override void Start()
    {
        pageType = UIPageMgr.PAGE_TYPE.SELECT_LEVEL;
        base.Start();
        SelectLevelPage.SetActive(false);
    }

    public void SetReloadSceneWhenStart(bool reload)
    {
        reloadSceneWhenStart = reload;
    }

    /// <summary>
    /// Called by the current chapter's start button.
    /// </summary>
    public void OnStartGame()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        UIPageMgr.GetInstance().HidePage(UIPageMgr.PAGE_TYPE.SELECT_LEVEL);

        if (reloadSceneWhenStart)
        {
            // Data_Game.Level already points at the next level; the new scene builds it.
            SceneManager.LoadScene(0);
            return;
        }
        UI_StartPage.instance.StartGame();
    }

    void LoadChapters()
    {
        foreach (ChapterItem item in chapterItems)
            Destroy(item.gameObject);
        chapterItems.Clear();

        // Levels done so far, rounds included: display level 13 is level 3 of chapter 1.
        int doneLevels = Data_Game.instance.GetCurDisplayLevel() - 1;
        int curChapter = doneLevels / LEVEL_NUM_IN_CHAPTER;
        int levelInChapter = doneLevels % LEVEL_NUM_IN_CHAPTER;

        int chapterCount = (Data_Game.instance.levelList.Count + LEVEL_NUM_IN_CHAPTER - 1) / LEVEL_NUM_IN_CHAPTER;
        // The player's chapter is always listed, so there is a start button.
        if (chapterCount < curChapter + 1)
            chapterCount = curChapter + 1;

        for (int i = 0; i < chapterCount; i++)
        {
            ChapterItem item = Instantiate(chapterItemPrefab);
            item.transform.SetParent(chaptersContent.transform, false);
            item.gameObject.SetActive(true);
            item.Init(i, curChapter, levelInChapter, LEVEL_NUM_IN_CHAPTER);
            chapterItems.Add(item);
        }
    }

    public override void Show()
    {
        SelectLevelPage.SetActive(true);
        LoadChapters();
    }

    public override void Hide()
    {
        SelectLevelPage.SetActive(false);
    }
}
