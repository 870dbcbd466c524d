/*
 * The home page shown over a freshly built level. Once AcceptSlider has been called (the level is
 * built), a swipe on the home page starts the level: the page hides, the in-game page shows, the
 * HUD switches to its in-play look, the player accepts input and the camera follows in IN_PLAY.
 * The shop button opens the shop; swipes are ignored while the shop is open. Both buttons are
 * passed on through UIHomePageButtonClickEvent (UIPageMgr turns them into analytics).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_StartPage : UIPageBase
{
    public static UI_StartPage instance;

    #region Field
    [SerializeField]
    private GameObject StartPage;
    [SerializeField]
    private Button shopButton;
    #endregion

    #region Vars
    private bool acceptSlider;
    private bool shopOpened;
    private bool bgmStarted;
    #endregion

    #region Event

    public event EventHandler<UIHomePageButtonClickEventArgs> UIHomePageButtonClickEvent;

    #endregion

    #region Base Func
    void Awake()
    {
        instance = this;
    }

    protected override void Start()
    {
        pageType = UIPageMgr.PAGE_TYPE.HOME;
        base.Start();

        shopButton.onClick.AddListener(OnShopButtonClick);
        // The shop closes by showing the HUD again, so HUD's ENTER tells that the shop is gone.
        UIPageMgr.GetInstance().UIPageEvent += OnUIPageEvent;
    }

    void OnDestroy()
    {
        UIPageMgr.GetInstance().UIPageEvent -= OnUIPageEvent;
    }

    void Update()
    {
        if (!acceptSlider || shopOpened || !StartPage.activeSelf)
            return;
        if (Input.touchCount != 1 || Input.GetTouch(0).phase != TouchPhase.Moved)
            return;

        // The same swipe test the player uses: any clear direction starts the level.
        Touch touch = Input.GetTouch(0);
        if (CommonHelper.GetSlideDirection(touch.deltaPosition.x, -touch.deltaPosition.y) != Vector3.zero)
            StartGame();
    }

    private void OnUIPageEvent(object sender, UIPageMgr.UIPageEventArgs e)
    {
        if (e._event != UIPageMgr.PAGE_EVENT.ENTER) return;
        if (e._type == UIPageMgr.PAGE_TYPE.SHOP)
            shopOpened = true;
        else if (e._type == UIPageMgr.PAGE_TYPE.HUD)
            shopOpened = false;
    }

    private void OnButtonClick(BUTTON_TYPE t)
    {
        if (UIHomePageButtonClickEvent == null) return;
        UIHomePageButtonClickEventArgs args = new UIHomePageButtonClickEventArgs();
        args._type = t;
        UIHomePageButtonClickEvent.Invoke(this, args);
    }
    #endregion

    #region Buttons Func
    private void OnShopButtonClick()
    {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        OnButtonClick(BUTTON_TYPE.SHOP);
        // The shop's close shows the HUD again (or reloads the scene when the skin changed).
        UIPageMgr.GetInstance().HidePage(UIPageMgr.PAGE_TYPE.HUD);
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.SHOP);
    }
    #endregion

    #region Public Func
    /// <summary>
    /// Lets the next swipe on the home page start the level.
    /// </summary>
    public void AcceptSlider()
    {
        acceptSlider = true;
    }

    /// <summary>
    /// Starts the level already built in the scene (the home page's swipe, or the level select
    /// page when it does not reload the scene).
    /// </summary>
    public void StartGame()
    {
        acceptSlider = false;
        OnButtonClick(BUTTON_TYPE.START_GAME);
        UbdaEvents.playGame.humanSkin.Send(Data_Game.instance.curUsedPlayerId);

        UIPageMgr.GetInstance().HidePage(UIPageMgr.PAGE_TYPE.HOME);
        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.IN_GAME);
        UI_HUD.instance.HideOptionButton();
        UI_HUD.instance.ShowKeysPanel();

        PlayerControl.instance.StartGame();
        CameraFollow.instance.SetCameraPhase(CameraFollow.CAMERA_PHASE.IN_PLAY);
    }

    public override void Show()
    {
        StartPage.SetActive(true);
        // The home page appears once per loaded scene: the level's music starts with it.
        if (!bgmStarted)
        {
            bgmStarted = true;
            AudioManager.instance.PlayBGM();
        }
    }

    public override void Hide()
    {
        StartPage.SetActive(false);
    }
    #endregion

    #region Custom Event

    public enum BUTTON_TYPE
    {
        SHOP, START_GAME
    }

    public class UIHomePageButtonClickEventArgs : EventArgs
    {
        public BUTTON_TYPE _type { get; set; }
    }
    #endregion
}
