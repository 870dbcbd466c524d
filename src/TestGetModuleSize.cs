/*
 * Scales this object to the screen against a 1125x2436 reference size, then logs the orthographic
 * camera's visible world size every frame.
 */
using UnityEngine;

public class TestGetModuleSize : MonoBehaviour
{
    Collider cd;
    

    // Start is called before the first frame update
    void Start()
    {
        cd = GetComponent<MeshCollider>();
        Debug.Log("--- screen width = " + Screen.width + ",height=" + Screen.height);
        // Example: a 1125-pixel-wide screen gives scale 11, and a 750-pixel-wide one gives about
        // 7.33.
        float scale_x = 11 * (float)Screen.width / 1125f;
        float scale_y = 28 * (float)Screen.height / 2436f;

        Debug.Log("scale_x=" + scale_x + ",scale_y=" + scale_y);

        this.transform.localScale = new Vector3(scale_x, scale_y, transform.localScale.z);

    }

    // Update is called once per frame
    void Update()
    {
        // Orthographic size is half the visible height, and the width follows from the aspect
        // ratio.
        float height = 2f * Camera.main.orthographicSize;
        float width = height * Camera.main.aspect;

        Debug.Log("==== Camera visible W = " + width + ",H = " + height);
    }
}
