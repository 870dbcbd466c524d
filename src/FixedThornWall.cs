/*
 * Turns a wall into a thorn wall after the level exists, driven by a semicolon separated list of
 * key=value pairs. PostCreateInstanceInGame applies an optional tag, a slightly larger collider
 * and a danger material, and attaches up to two child prefabs at parsed local positions. With type
 * 2 it also adds ThornData and DynamicThornWallControl, and gives that control the hidden children
 * and both materials.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;


public class FixedThornWall : NormalWall {

    protected enum GRID_POS_FLAG {
        LT, //left top
        RT, //right top
        RB, //right bottom
        LB, //left bottom
    }

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y) {
        return null;
    }

    /// <summary>
    /// True when the cell holds one of six types treated as floor, elevators included.
    /// </summary>
    protected bool IsFloorInCell(ref Defines.MAP_CFG_ITEM[,] map, int x, int y) {
        return map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_NORMAL_FLOOR || map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_FLOOR_THORN
            || map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_ELEVATOR || map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_EXPENSION_BLCOK 
            || map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_MULTI_FUNCTION_PLATFORM || map[x, y].type == Defines.GAME_OBJ_TYPE.GOT_ROTATION_CUBE;
    }

    protected void MakeNormalWallToFixedThornInEditor(GameObject go, GRID_POS_FLAG gridPosFlag, CORNER_FLAG cronerFlag, ref Defines.MAP_CFG_ITEM[,] map, 
        int width, int height, int x, int y, int type) {
        return;
    }

    /// <summary>
    /// Position text is three comma separated numbers parsed with the invariant culture, so '.' is
    /// the decimal separator; with fewer parts the child sits at the parent's origin.
    /// </summary>
    private GameObject CreateGameObjectInGame(string prefabName, GameObject parent, string localPosString) {
        Vector3 pos = Vector3.zero;
        var items = localPosString.Split(',');
        if (items.Length >= 3) {
            pos = new Vector3(float.Parse(items[0], CultureInfo.InvariantCulture), float.Parse(items[1], CultureInfo.InvariantCulture), float.Parse(items[2], CultureInfo.InvariantCulture));
        }
        GameObject go = CommonHelper.CreatePrefabAtPathInGame(Defines.PREFAB_ROOT_PATH + prefabName);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = pos;
        return go;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam) {
        // Pairs without exactly one '=' are ignored; a repeated key makes Dictionary.Add throw.
        var items = objDataParam.Split(';');
        Dictionary<string, string> map = new Dictionary<string, string>();
        foreach (var item in items) {
            var paramItems = item.Split('=');
            if (paramItems.Length == 2) {
                map.Add(paramItems[0], paramItems[1]);
            }
        }
        // With no type nothing changes and false is returned; a non numeric type makes int.Parse
        // throw.
        if (!map.ContainsKey("type")) {
            return false;
        }
        int type = int.Parse(map["type"]);
        if (map.ContainsKey("tag")) {
            go.tag = map["tag"];
        }
        var size = go.GetComponent<BoxCollider>().size;
        // Adds 0.15 on x and z, so a 1 by 1 footprint becomes 1.15 by 1.15.
        go.GetComponent<BoxCollider>().size = new Vector3(size.x + 0.15f, size.y, size.z + 0.15f);
        Material material = Resources.Load("Materials/Others/danger") as Material;
        CommonHelper.SetMatToGameObject(go, material, go.tag);

        //config all sub things
        GameObject fzObj = null;
        GameObject fzObj2 = null;
        // Each prefab key needs its pos key, since the indexer throws when pos0 or pos1 is
        // missing.
        if (map.ContainsKey("prefab0")) {
            fzObj = CreateGameObjectInGame(map["prefab0"], go, map["pos0"]);
        }
        if (map.ContainsKey("prefab1")) {
            fzObj2 = CreateGameObjectInGame(map["prefab1"], go, map["pos1"]);
        }

        if (type == 2) {
            go.AddComponent<ThornData>();
            DynamicThornWallControl Dtwc = go.AddComponent<DynamicThornWallControl>();
            if (fzObj) {
                fzObj.SetActive(false);
                Dtwc.AddThorn(fzObj);
            }
            if (fzObj2) {
                fzObj2.SetActive(false);
                Dtwc.AddThorn(fzObj2);
            }
            Material materialAttacked = Resources.Load("Materials/Others/ThornAttacking") as Material;
            Dtwc.SetMaterials(material, materialAttacked);
        }
        return true;
    }

    public override string GetMapCfgString() {
        return mapCfgString;
    }
}
