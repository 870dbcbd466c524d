/*
 * Writes renderQueue into this object's shared material, first from Start and then every frame,
 * unless runOnlyOnce disables it in play mode.
 */
using UnityEngine;

public class SZUIRenderQueue : MonoBehaviour {

    public int renderQueue = 3000;
    public bool runOnlyOnce;

    void Start()
    {
        Update();
    }

    void Update()
    {
        if (GetComponent<Renderer>() != null && GetComponent<Renderer>().sharedMaterial != null)
        {
            // sharedMaterial is used, so every renderer sharing that material gets this queue.
            GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
        }

        if (runOnlyOnce && Application.isPlaying)
        {
            enabled = false;
        }
    }
}
