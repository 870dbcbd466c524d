/*
 * Slides a horizontal strip (content) inside its parent, as a horizontal scroll bar does:
 * SetValue(0) shows the strip's left end, 1 its right end, 0.5 the middle. The shop uses it to
 * show the coin, chest or road-dot skins (0, 0.5, 1).
 */
using UnityEngine;

public class SliderControl : MonoBehaviour {
    [SerializeField]
    private RectTransform content;

    public void SetValue(float value) {
        RectTransform viewport = content.parent as RectTransform;
        float range = content.rect.width - viewport.rect.width;
        if (range < 0f) {
            range = 0f;
        }
        Vector2 pos = content.anchoredPosition;
        pos.x = -value * range;
        content.anchoredPosition = pos;
    }
}
