/*
 * Sets up one chapter entry on the level-select screen from the chapter's index and the player's
 * current chapter. Init first picks the background and title. It then chooses one of three states:
 * earlier chapters show the completed mark with every dot filled; the current chapter shows the
 * start bar, the start button and progress up to the number of finished levels; later chapters
 * show the lock mask with the level that unlocks them. The start button reaches the select page
 * through OnStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterItem : MonoBehaviour
{
    [SerializeField] Image bk;
    [SerializeField] Text titleBar_text;
    [SerializeField] Image completedMark;
    [SerializeField] Image[] progressBar_levelBK_array;
    [SerializeField] Image[] progressbar_cursorMark_array;
    [SerializeField] GameObject progressBar_DotLineBK;
    [SerializeField] Image startBar;
    [SerializeField] Image lockedMaskBar;
    [SerializeField] Text lockedMask_text;
    [SerializeField] Sprite[] chapterBk_array;
    [SerializeField] Sprite completedLevel_bk;
    [SerializeField] Sprite uncompletLevel_bk;
    [SerializeField] Button startButton;

    /// <summary>
    /// Numerals for the chapter title; their count decides which indexes get a numbered title and
    /// which are treated as the hard chapter.
    /// </summary>
    string[] chineseNumArray = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九" };
    /// <summary>
    /// 初始化章节
    /// </summary>
    /// <param name="index">章节索引</param>
    /// <param name="curChapter">当前的章节号</param>
    /// <param name="levelInChapter">已完成的关卡数</param>
    /// <param name="totalLevelNumInChapter">每个章节的关卡总数量</param>
    public void Init(int index, int curChapter, int levelInChapter, int totalLevelNumInChapter)
    {
        // Indexes past the sprite list reuse the last background: with 5 sprites, index 7 shows
        // sprite 4.
        int indexOfBK = index < chapterBk_array.Length ? index : chapterBk_array.Length - 1;
        bk.sprite = chapterBk_array[indexOfBK];
        bk.SetNativeSize();

        // Set only when index has no numeral, that is index 9 or higher; only the current-chapter
        // branch reads it, to hide all progress UI.
        bool isHardChapter = false;
        /* 标题栏 */
        if (index < chineseNumArray.Length)
            titleBar_text.text = "第" + chineseNumArray[index] + "章";
        else
        {
            titleBar_text.text = "超级关卡";
            isHardChapter = true;
        }
        // 绿色(完成)
        if (index < curChapter)
        {
            startBar.gameObject.SetActive(false);
            completedMark.gameObject.SetActive(true);
            lockedMaskBar.gameObject.SetActive(false);
            startButton.gameObject.SetActive(false);

            // 进度条
            for (var i = 0; i < progressBar_levelBK_array.Length; i++)
            {
                progressBar_levelBK_array[i].sprite = completedLevel_bk;
                progressBar_levelBK_array[i].SetNativeSize();
            }
            // 游标
            for (var i = 0; i < progressbar_cursorMark_array.Length; i++)
                progressbar_cursorMark_array[i].gameObject.SetActive(false);
        }
        // 蓝色(进行中)
        else if (index == curChapter)
        {
            startBar.gameObject.SetActive(true);
            completedMark.gameObject.SetActive(false);
            lockedMaskBar.gameObject.SetActive(false);
            startButton.gameObject.SetActive(true);
            // The listener only calls OnStart, which forwards to the level-select page.
            startButton.onClick.AddListener(() => { OnStart(); });

            if (isHardChapter)
            {
                // 进度条
                for (var i = 0; i < progressBar_levelBK_array.Length; i++)
                {
                    // These dots are hidden rather than given a new sprite, because this chapter
                    // shows no per-level progress.
                    progressBar_levelBK_array[i].gameObject.SetActive(false);
                }
                // 游标
                for (var i = 0; i < progressbar_cursorMark_array.Length; i++)
                    progressbar_cursorMark_array[i].gameObject.SetActive(false);

                progressBar_DotLineBK.SetActive(false);
            }
            else
            {
                // 进度条
                for (var i = 0; i < progressBar_levelBK_array.Length; i++)
                {
                    // Dots below the finished count are filled: with levelInChapter 3, dots 0 to 2
                    // are completed and dot 3 onward are not.
                    if (i < levelInChapter)
                        progressBar_levelBK_array[i].sprite = completedLevel_bk;
                    else
                        progressBar_levelBK_array[i].sprite = uncompletLevel_bk;
                    progressBar_levelBK_array[i].SetNativeSize();
                }
                // 游标
                for (var i = 0; i < progressbar_cursorMark_array.Length; i++)
                {
                    // The cursor marks the first unfinished dot; with 3 finished it sits on dot 3,
                    // and once every dot is finished no cursor shows.
                    if (i == levelInChapter)
                        progressbar_cursorMark_array[i].gameObject.SetActive(true);
                    else
                        progressbar_cursorMark_array[i].gameObject.SetActive(false);
                }
            }
        }
        // 灰色(未开始)
        else
        {
            startBar.gameObject.SetActive(true);
            completedMark.gameObject.SetActive(false);
            lockedMaskBar.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);

            // 进度条
            for (var i = 0; i < progressBar_levelBK_array.Length; i++)
            {
                progressBar_levelBK_array[i].sprite = uncompletLevel_bk;
                progressBar_levelBK_array[i].SetNativeSize();
            }
            // 游标
            for (var i = 0; i < progressbar_cursorMark_array.Length; i++)
                progressbar_cursorMark_array[i].gameObject.SetActive(false);

            // First level of this chapter, counted from 1: index 2 with 10 levels per chapter
            // gives 21.
            int lockedLevel = index * totalLevelNumInChapter + 1;
            lockedMask_text.text = lockedLevel + "关解锁";
        }
    }

    void OnStart()
    {
        UI_SelectLevelPage.instance.OnStartGame();
    }
}
