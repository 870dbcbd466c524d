/*
 * Fades a page in or out by scaling the alpha of every active Graphic under it (each keeps its
 * own alpha as the full value). active is the page's active state once the fade ends: a fade in
 * activates the page at once, a fade out to false deactivates it at the end and gives the
 * graphics their full alpha back for the next show.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_FadeInFadeOut : MonoBehaviour {
    public float duration = 0.3f;

    private Dictionary<Graphic, float> fullAlphas = new Dictionary<Graphic, float>();
    private Graphic[] graphics = new Graphic[0];
    private float curAlpha = 1f;
    private Tweener fadeTweener;

    public void UI_FadeIn_Event(bool active) {
        gameObject.SetActive(true);
        Fade(0f, 1f, active);
    }

    public void UI_FadeOut_Event(bool active) {
        Fade(curAlpha, 0f, active);
    }

    private void Fade(float from, float to, bool active) {
        if (fadeTweener != null) {
            fadeTweener.Kill();
            fadeTweener = null;
        }
        graphics = gameObject.GetComponentsInChildren<Graphic>();
        foreach (Graphic g in graphics) {
            if (!fullAlphas.ContainsKey(g)) {
                fullAlphas[g] = g.color.a;
            }
        }
        SetAlpha(from);
        fadeTweener = DOTween.To(() => curAlpha, x => SetAlpha(x), to, duration);
        fadeTweener.OnComplete(() => {
            fadeTweener = null;
            gameObject.SetActive(active);
            if (!active) {
                SetAlpha(1f);
            }
        });
    }

    private void SetAlpha(float alpha) {
        curAlpha = alpha;
        foreach (Graphic g in graphics) {
            if (g == null) {
                continue;
            }
            Color c = g.color;
            c.a = fullAlphas[g] * alpha;
            g.color = c;
        }
    }
}
