/*
 * Scales every child particle system down when the screen is narrower than a 750 by 1334 portrait
 * shape. Each system's starting scale is captured once in Awake, and the scale is recomputed from
 * it every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIParticleScale : MonoBehaviour
{
    private List<ScaleData> scaleDatas;

    private void Awake()
    {
        scaleDatas = new List<ScaleData>();
        // Inactive children are included, so particles that are switched on later are scaled too.
        ParticleSystem[] pss = transform.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem item in pss)
        {
            scaleDatas.Add(new ScaleData()
            {
                transform = item.transform,
                beginScale = item.transform.localScale
            });
        }
    }

    private void Start ()
    {
        float deviceWidth = 750;
        float deviceHeight = 1334;

        float targetAspect = deviceWidth / deviceHeight;
        float windowAspect = (float)Screen.width / (float)Screen.height;

        foreach (ScaleData sd in scaleDatas)
        {
            if (sd.transform)
            {
                // A 1080x2340 screen gives 0.4615 against 0.5622, so s is about 0.82. Wider
                // screens get the captured scale back, and since scaling always starts from
                // beginScale it never compounds.
                if (windowAspect < targetAspect)
                {
                    float s = windowAspect / targetAspect;
                    sd.transform.localScale = sd.beginScale * s;
                }
                else
                {
                    sd.transform.localScale = sd.beginScale;
                }
            }
        }
    }

    void Update()
    {
        Start();
    }


    private class ScaleData
    {
        public Transform transform;
        public Vector3 beginScale = Vector3.one;
    }
}
