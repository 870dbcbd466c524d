/*
 * Pages register with UIPageMgr under pageType in Start, so subclasses set pageType first and call
 * base.Start when they override it.
 */
using UnityEngine;

public abstract class UIPageBase : MonoBehaviour {

	protected UIPageMgr.PAGE_TYPE pageType;
	protected virtual void Start()
	{
		UIPageMgr.GetInstance().AddPage(this, pageType);
	}
	
	public abstract void Show();
	public abstract void Hide();
}
