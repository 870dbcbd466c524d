/*
 * Small static helpers shared by the level objects and the pages: unique ids, JSON output of a
 * Vector3, prefab instances from Resources, materials by tag, vibration, swipe directions and a
 * search for a child object by name.
 */
using System;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

public static class CommonHelper {
    // A swipe shorter than this (screen pixels in one frame) along its main axis is ignored.
    public const float SLIDE_MIN_DISTANCE = 5f;

    public static string GenerateUID() {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// Writes name: {"x":..,"y":..,"z":..} into the JSON object the writer has open.
    /// </summary>
    public static void SaveVector3ToJsonFile(ref JsonWriter writer, string name, Vector3 v) {
        writer.WritePropertyName(name);
        writer.WriteObjectStart();
        writer.WritePropertyName("x");
        writer.Write((double)v.x);
        writer.WritePropertyName("y");
        writer.Write((double)v.y);
        writer.WritePropertyName("z");
        writer.Write((double)v.z);
        writer.WriteObjectEnd();
    }

    /// <summary>
    /// Returns a new instance of the prefab at the Resources path, or null when there is none.
    /// </summary>
    public static GameObject CreatePrefabAtPathInGame(string path) {
        Object o = Resources.Load(path);
        if (!o) {
            Debug.LogError("!!!!! prefab not found, path=" + path);
            return null;
        }
        return Object.Instantiate(o) as GameObject;
    }

    /// <summary>
    /// Puts mat into every material slot of each renderer under go whose object has the tag.
    /// </summary>
    public static void SetMatToGameObject(GameObject go, Material mat, string tagName) {
        Renderer[] renderers = go.transform.GetComponentsInChildren<Renderer>();
        foreach (var render in renderers) {
            if (render.transform.tag != tagName) {
                continue;
            }
            Material[] mats = new Material[render.sharedMaterials.Length];
            for (int i = 0; i < mats.Length; i++) {
                mats[i] = mat;
            }
            render.sharedMaterials = mats;
        }
    }

    /// <summary>
    /// Vibrates the phone when vibration is on in the settings (the player stopping passes 0,
    /// hitting an enemy 2).
    /// </summary>
    public static void VibrateDevice(int type = 0) {
        if (Data_Game.instance.VibrateOn == 0) {
            return;
        }
        Handheld.Vibrate();
    }

    /// <summary>
    /// Turns a finger movement into a move on the level: dx to the right, dy down the screen.
    /// The longer axis wins; a movement shorter than SLIDE_MIN_DISTANCE or exactly diagonal
    /// gives Vector3.zero.
    /// </summary>
    public static Vector3 GetSlideDirection(float dx, float dy) {
        float absX = Mathf.Abs(dx);
        float absY = Mathf.Abs(dy);
        if (absX > absY && absX >= SLIDE_MIN_DISTANCE) {
            return dx > 0 ? Vector3.right : Vector3.left;
        }
        if (absY > absX && absY >= SLIDE_MIN_DISTANCE) {
            return dy > 0 ? Vector3.back : Vector3.forward;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Finds a child of parent at any depth (inactive ones too) with the name, depth first, or null.
    /// </summary>
    public static GameObject FindObject(GameObject parent, string name) {
        Transform t = parent.transform;
        for (int i = 0; i < t.childCount; i++) {
            Transform child = t.GetChild(i);
            if (child.name == name) {
                return child.gameObject;
            }
            GameObject found = FindObject(child.gameObject, name);
            if (found != null) {
                return found;
            }
        }
        return null;
    }
}
