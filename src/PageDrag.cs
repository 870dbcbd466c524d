/*
 * Moves a horizontal strip of equal-width pages with the finger and, when the drag ends, snaps the
 * strip so one page sits at a reference point. The component receives UI drag events and forwards
 * the pointer delta to a PageDragtor. On release the PageDragtor picks a page index, shifts the
 * strip there with a DOTween move, and reports the index to the subclass through onItemSelect.
 * Init must run once the layout has sizes, because it measures the page width before jumping to
 * curIndex.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//主页面大页面划动控制
public abstract class PageDrag
    : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler
{
    public float time = 0.2f;

    public bool isHorizontal;
    public RectTransform target;

    public int curIndex = -1;

    protected PageDragtor dv;

    void Awake()
    {
        // Always builds the horizontal mover. This subscription is how each snap reaches the
        // subclass's OnItemSelect.
        dv = new PageDragtorH(target, time);
        dv.onItemSelect += OnItemSelect;
    }

    public void Init()
    {
        // Measures first, because QuickMoveTo relies on the page width. The default curIndex of -1
        // is clamped to the first page.
        dv.Update();
        dv.QuickMoveTo(curIndex);
    }

    #region 内部实现

    protected abstract void OnItemSelect(int index);

    #endregion

    public void OnBeginDrag(PointerEventData e) { dv.OnBeginDrag(e.delta); }
    public void OnDrag(PointerEventData e) { dv.OnDrag(e.delta); }
    public void OnEndDrag(PointerEventData e) { dv.OnEndDrag(); }
}

// horizontal 水平方向的窗口滚动效果
public class PageDragtorH : PageDragtor
{
    protected override float GetChildLeft2ParentCenter()
    {
        // Distance from the strip's left edge to the point its anchoredPosition is measured from.
        // Example: width 3000, pivot 0.5 and anchoredPosition.x 0 give -(0 + 3000 × -0.5) = 1500.
        return -(target.anchoredPosition.x + GetPivot2Left(target));
    }

    float GetPivot2Left(RectTransform rt)
    { return rt.sizeDelta.x * (0 - rt.pivot.x); }

    float GetPivot2Right(RectTransform rt)
    { return rt.sizeDelta.x * (1 - rt.pivot.x); }

    float GetPivot2Center(RectTransform rt)
    { return rt.sizeDelta.x * (0.5f - rt.pivot.x); }

    private float _leftOfs;
    public override PageDragtor Update()
    {
        _leftOfs = GetPivot2Left(target);
        maxOfs = target.sizeDelta.x - itemEdge;
        // The page width comes from the first child only, and the index math treats every child as
        // this wide.
        itemEdge = target.transform.GetChild(0)
            .GetComponent<RectTransform>().rect.width;
        // Called after itemEdge is set, so the base computes the half width from the new value.
        return base.Update();
    }
    public PageDragtorH(RectTransform target, float time)
        : base(target, time) { }

    Vector2 tv2;
    protected override void Drag(Vector2 delta)
    {
        // Only x is taken from the pointer delta. _tempV2.y stays 0, so vertical movement never
        // shifts the strip.
        _tempV2.x = delta.x;
        target.anchoredPosition += _tempV2;
    }

    protected override void DoMove(float delta)
    {
        // Tweens over time seconds. A positive delta moves the strip right and lowers
        // GetChildLeft2ParentCenter by the same amount.
        t = target.DOLocalMoveX(target.localPosition.x + delta, time);
    }

    protected override void DoMoveQuick(float delta)
    {
        // Applies the same shift as DoMove, but at once and without a tween.
        tv2 = target.anchoredPosition;
        tv2.x += delta;
        target.anchoredPosition = tv2;
    }
}

public abstract class PageDragtor
{
    protected float totleDelta;
    protected float time;
    protected float itemEdge;
    protected float maxOfs;
    public event Action<int> onItemSelect;

    protected float harfItemEdge;
    protected RectTransform target;
    protected RectTransform parent;

    protected Vector2 _tempV2;


    protected abstract float GetChildLeft2ParentCenter();
    protected DG.Tweening.Tweener t;
    protected abstract void Drag(Vector2 delta);
    protected abstract void DoMove(float delta);
    protected abstract void DoMoveQuick(float delta);

    public PageDragtor(RectTransform target, float time)
    {
        this.target = target;
        this.time = time;
        // The constructor requires target to have a parent with a RectTransform.
        parent = target.parent.GetComponent<RectTransform>();
    }

    public virtual PageDragtor Update()
    {
        harfItemEdge = itemEdge * 0.5f;
        return this;
    }

    #region 外禀函数

    public void QuickMoveTo(int i)
    {
        if (t != null && !t.IsComplete())
            t.Kill();

        MoveToQuick(i, GetChildLeft2ParentCenter());
    }
    public void MoveTo(int i)
    {
        if (t != null && !t.IsComplete())
            t.Kill();

        MoveTo(i, GetChildLeft2ParentCenter());
    }
    public void OnBeginDrag(Vector2 delta)
    {
        // Only stops the snap: the event system's OnDrag, in the same frame with the same delta,
        // moves the strip.
        if (t != null && !t.IsComplete())
            t.Kill();
    }
    public void OnDrag(Vector2 delta)
    {
        Drag(delta);
    }
    public void OnEndDrag()
    {
        var cl2pc = GetChildLeft2ParentCenter(); // 当前中心点到item左侧的distance
        // Truncation picks the page whose span contains the reference point, not the page with the
        // nearest centre. A position left of the first page gives 0 or a negative index, which
        // MoveTo clamps.
        var i = (int)(cl2pc / itemEdge);         // 计算当前是第几个，基于0

        MoveTo(i, cl2pc);
        totleDelta = 0;
    }
    #endregion

    void MoveTo(int i, float cl2pc)
    {
        // Clamping keeps an out-of-range index, such as -1 or a swipe past the end, on the first
        // or last child.
        i = Mathf.Clamp(i, 0, target.childCount - 1);
        // 当前要移动的item到当前的中心点的ofs
        var ofsItemX = i * itemEdge + harfItemEdge;

        // Example: itemEdge 1000 and cl2pc 1700 give i = 1 and ofsItemX = 1500, so DoMove(200)
        // shifts the strip until that page's centre reaches the reference point. The event fires
        // on every call, even when the index has not changed.
        DoMove(cl2pc - ofsItemX);
        onItemSelect?.Invoke(i);
    }

    void MoveToQuick(int i, float cl2pc)
    {
        i = Mathf.Clamp(i, 0, target.childCount - 1);
        var ofsItemX = i * itemEdge + harfItemEdge;

        DoMoveQuick(cl2pc - ofsItemX);
        onItemSelect?.Invoke(i);
    }
}
