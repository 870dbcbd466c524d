/*
 * The level-failed page. LevelControl.GotTrap starts its countdown just before showing it: the
 * seconds left show on a text and a ring image empties; when it runs out, or when the restart
 * button is pressed, scene 0 is loaded again, which rebuilds the same level (a failed level does
 * not advance Data_Game.Level).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_RestartPage : UIPageBase
{
    public static UI_RestartPage instance;

    const float COUNT_DOWN_DURATION = 3f;

    [SerializeField] private GameObject RestartPage;
    [SerializeField] private Button restartButton;
    [SerializeField] private Text countDownText;
    [SerializeField] private Image countDownImage; //倒计时圆环

    private bool countDowning;
    private float countDownTimer;

    void Awake()
    {
        instance = this;
    }

    protected override void Start()
    {
        pageType = UIPageMgr.PAGE_TYPE.LEVEL_FAILED;
        base.Start();
        restartButton.onClick.AddListener(() => {
            AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
            Restart();
        });
        RestartPage.SetActive(false);
    }

    void FixedUpdate()
    {
        if (!countDowning) return;

        countDownTimer -= Time.fixedDeltaTime;
        if (countDownTimer <= 0f)
        {
            countDownTimer = 0f;
            UpdateCountDown();
            Restart();
            return;
        }
        UpdateCountDown();
    }

    void UpdateCountDown()
    {
        countDownText.text = ((int)Mathf.Ceil(countDownTimer)).ToString();
        countDownImage.fillAmount = countDownTimer / COUNT_DOWN_DURATION;
    }

    /// <summary>
    /// Starts counting down from COUNT_DOWN_DURATION seconds; the level restarts at zero.
    /// </summary>
    public void StartCountDowning()
    {
        countDownTimer = COUNT_DOWN_DURATION;
        countDowning = true;
        UpdateCountDown();
    }

    void Restart()
    {
        countDowning = false;
        SceneManager.LoadScene(0);
    }

    public override void Show()
    {
        RestartPage.SetActive(true);
    }

    public override void Hide()
    {
        RestartPage.SetActive(false);
    }
}
