/*
 * Holds a prefab name and a parameter string for one scene object.
 */
using UnityEngine;
using LitJson;

public class ObjData : MonoBehaviour {
    public string PrefabName;
    public string param;
}
