/*
 * Keeps one shared manager that maps each page kind to one page object and shows or hides pages by
 * kind, raising an enter or exit notification after each change. Adding a page also subscribes the
 * manager to that page's own events, chosen by its kind. Home and HUD button presses are
 * translated into the manager's button kinds, and skin-unlock requests are re-raised with the skin
 * id copied. Pages must be added before ShowPage or HidePage has any effect.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// UIPt manager.
/// </summary>
public class UIPageMgr
{
    #region enum

        public enum PAGE_TYPE
        {
            NULL,
            HOME,
            IN_GAME,
            LEVEL_COMPLETED,
            LEVEL_FAILED,
            SHOP,
            CHEST_BOX,
            HUD,
            SKIN_UNLOCK,
            SELECT_LEVEL
        }

        public enum PAGE_EVENT
        {
            ENTER,
            EXIT
        }

    public enum BUTTON_TYPE
    {
        SETTINGS,
        SOUND,
        VIBRATE,
        SHOP,
        START_GAME,
    }

    #endregion enum

    #region EventHandler

        public class UIPageEventArgs : EventArgs
        {
            public PAGE_TYPE _type { get; set; }
            public PAGE_EVENT _event { get; set; }
        }

        public event EventHandler<UIPageEventArgs> UIPageEvent;   

    /// <summary>
    /// UIButton event.
    /// </summary>
    public class UIButtonClickEventArgs : EventArgs
    {
        public BUTTON_TYPE _type { get; set;}
    }

    public event EventHandler<UIButtonClickEventArgs> UIButtonEvent;

    public class UISkinUnlockEventArgs : EventArgs
    {
        public int _skinId { get; set; }
    }
    public event EventHandler<UISkinUnlockEventArgs> UISkinUnlockEvent;

    public class UIShopSkinUnlockEventArgs : EventArgs
    {
        public int _skinId { get; set; }
    }
    public event EventHandler<UIShopSkinUnlockEventArgs> UIShopSkinUnlockEvent;



    #endregion

    private static UIPageMgr instance = null;
    /// <summary>
    /// The first call builds the instance and later calls return that same object, so all pages and
    /// listeners share one registry and one set of events.
    /// </summary>
    public static UIPageMgr GetInstance()
    {
        if (instance == null)
            instance = new UIPageMgr();
        return instance;
    }
    private UIPageMgr()
    {
        pageDict = new Dictionary<PAGE_TYPE, UIPageBase>();
    }

    private Dictionary<PAGE_TYPE, UIPageBase> pageDict = null;

    /// <summary>
    /// The page must be of the class that matches its kind, because the as-cast yields null
    /// otherwise and the subscription then throws. CHEST_BOX and any kind not listed get no
    /// subscription.
    /// </summary>
    private void RegisterUIEvents(UIPageBase page, PAGE_TYPE t)
    {
        switch (t)
        {
            case PAGE_TYPE.HOME:
                (page as UI_StartPage).UIHomePageButtonClickEvent += OnUIHomePageButtonClickEvent;
                break;
            case PAGE_TYPE.HUD:
                (page as UI_HUD).UIHUDButtonClickEvent += OnUIHUDButtonClickEvent;
                break;
            case PAGE_TYPE.SHOP:
                (page as UI_NewShopPage).UIShopSkinUnlockEvent += OnUIShopSkinUnlockEvent; 
                break;
            case PAGE_TYPE.SKIN_UNLOCK:
                (page as UI_HeroUnlockPage).UISkinUnlockEvent += OnUISkinUnlockEvent;
                break;
            case PAGE_TYPE.CHEST_BOX:
                break;
        }
    }

    ///<summary>
    /// Add page into the pages mgr.
    ///</summary>
    public void AddPage( UIPageBase page, PAGE_TYPE t)
    {
        // Removing first lets a kind be registered again, since Dictionary.Add throws on a
        // duplicate key, so the newest page for a kind wins.
        if (pageDict.ContainsKey(t))
            pageDict.Remove(t);

        // Subscribing runs before the add, so if it throws, the kind is left with no page because
        // any earlier entry is already removed.
        RegisterUIEvents(page, t);

        pageDict.Add(t, page);
    }

    /// <summary>
    /// Shows the page.
    /// </summary>
    public void ShowPage( PAGE_TYPE t )
    {
        // Asking for a kind that was never added does nothing and raises no notification.
        if (!pageDict.ContainsKey(t))
            return;
        pageDict[t].Show();

        // ENTER is raised only after Show returns, so listeners see the page already shown.
        // HidePage raises EXIT after Hide in the same way.
        OnPageEvent(t, UIPageMgr.PAGE_EVENT.ENTER);
    }

    /// <summary>
    /// Hides the page.
    /// </summary>
    public void HidePage( PAGE_TYPE t )
    {
        if (!pageDict.ContainsKey(t))
           return;
        pageDict[t].Hide();

        OnPageEvent(t, UIPageMgr.PAGE_EVENT.EXIT);
    }


    private void OnPageEvent(PAGE_TYPE t, PAGE_EVENT e)
    {
        // With no listeners, the method returns before any argument object is built.
        if (UIPageEvent == null)
            return;

        UIPageEventArgs args = new UIPageEventArgs();
        args._type = t;
        args._event = e;
        UIPageEvent(this, args);
    }

    /// <summary>
    /// Only the SHOP and START_GAME home buttons are forwarded, and all others are dropped. For
    /// example, home SHOP maps to the manager's SHOP and reaches UIButtonEvent as _type SHOP.
    /// </summary>
    void OnUIHomePageButtonClickEvent(System.Object sender, UI_StartPage.UIHomePageButtonClickEventArgs e)
    {
        BUTTON_TYPE type;
        switch (e._type)
        {
            case UI_StartPage.BUTTON_TYPE.SHOP:
                type = UIPageMgr.BUTTON_TYPE.SHOP;
                break;
            case UI_StartPage.BUTTON_TYPE.START_GAME:
                type = UIPageMgr.BUTTON_TYPE.START_GAME;
                break;

            default:
                return;
        }

        OnUIButtonEvent(type);
    }

    /// <summary>
    /// Only SETTINGS, SOUND and VIBRATE are forwarded from the HUD.
    /// </summary>
    void OnUIHUDButtonClickEvent(System.Object sender, UI_HUD.UIHUDButtonClickEventArgs e)
    {
        BUTTON_TYPE type;
        switch (e._type)
        {
            case UI_HUD.BUTTON_TYPE.SETTINGS:
                type = UIPageMgr.BUTTON_TYPE.SETTINGS;
                break;
            case UI_HUD.BUTTON_TYPE.SOUND:
                type = UIPageMgr.BUTTON_TYPE.SOUND;
                break;
            case UI_HUD.BUTTON_TYPE.VIBRATE:
                type = UIPageMgr.BUTTON_TYPE.VIBRATE;
                break;

            default:
                return;
        }

        OnUIButtonEvent(type);
    }

    void OnUIButtonEvent(BUTTON_TYPE t)
    {
        if (UIButtonEvent == null)
            return;

        UIButtonClickEventArgs args = new UIButtonClickEventArgs();
        args._type = t;
        UIButtonEvent(this, args);
    }

    /// <summary>
    /// The skin id is copied into the manager's own argument type, and the sender becomes the
    /// manager, so listeners depend only on this class.
    /// </summary>
    void OnUIShopSkinUnlockEvent(System.Object sender, UI_NewShopPage.UIShopSkinUnlockEventArgs e)
    {
        if (UIShopSkinUnlockEvent == null)
            return;

        UIShopSkinUnlockEventArgs args = new UIShopSkinUnlockEventArgs();
        args._skinId = e.skinId;
        UIShopSkinUnlockEvent(this, args);
    }

    /// <summary>
    /// This mirrors the shop relay for unlock requests that come from the hero unlock page.
    /// </summary>
    void OnUISkinUnlockEvent(System.Object sender, UI_HeroUnlockPage.UISkinUnlockEventArgs e)
    {
        if (UISkinUnlockEvent == null)
            return;

        UISkinUnlockEventArgs args = new UISkinUnlockEventArgs();
        args._skinId = e.skinId;
        UISkinUnlockEvent(this, args);
    }

}
