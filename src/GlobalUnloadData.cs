/*
 * Keeps one instance across scene loads: the first Awake stores itself statically and survives
 * later loads, while any later copy destroys its own GameObject at once; the public flags are
 * static, so they outlive any copy.
 */
using UnityEngine;

public class GlobalUnloadData : MonoBehaviour {
    public static bool firstLoadScene = true;
    public static bool gotoSelectLevelPageWhenStart = false;
    private static GlobalUnloadData instanceRef;

    void Awake()
    {
        Debug.Log("---GlobalUnloadData::Awake: id = " + this.GetInstanceID());

        if (instanceRef == null)
        {
            instanceRef = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void OnDestroy()
    {
        Debug.Log("---GlobalUnloadData::OnDestroy: id = " + this.GetInstanceID());
    }
}
