/*
 * Applies order once at Start, either as a canvas sorting order or as the sortingOrder of every
 * child renderer when isUI is false.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public int order = 0;

    public bool isUI = true;

    void Start()
    {
        if (isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            // Without overrideSorting a nested canvas keeps its parent's order, and sortingOrder
            // has no effect.
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] renders = GetComponentsInChildren<Renderer>();
            foreach (Renderer v in renders)
            {
                v.sortingOrder = order;
            }
        }
    }
}
