/*
 * Handler for a platform that carries up to four child hazards, one at each corner. A
 * semicolon-separated parameter string is parsed into four corner type ids, a rotation direction
 * and a stay time. When the platform is set up in game, those ids are looked up in a table of
 * twelve cannon and thorn types, and a prefab is spawned and parented at each corner. Binary and
 * JSON export, binary loading and component copying all go through the MultiFunctionPlatformData
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using LitJson;

public class MultiFunctionPlatform : GameObjBase{

    /// <summary>
    /// Pairs the prefab location used in the editor, taken as-is from Defines, with the in-game
    /// location, built from PREFAB_ROOT_PATH plus a relative path.
    /// </summary>
    class SUB_PREFAB_PATH{
        public string pathInEditor;
        public string pathInGame;
    }

    /// <summary>
    /// Only types present as keys here can be spawned at a corner; any other id makes
    /// CreateSubObjectInGame return null. Dictionary.Add throws on a repeated key, so each type can
    /// be registered once.
    /// </summary>
    private Dictionary<Defines.GAME_OBJ_TYPE, SUB_PREFAB_PATH> subEnemiesDict;

    /// <summary>
    /// Registers twelve entries: four cannon directions, four dynamic thorn directions and four
    /// wall thorn directions.
    /// </summary>
    public MultiFunctionPlatform(){
        subEnemiesDict = new Dictionary<Defines.GAME_OBJ_TYPE, SUB_PREFAB_PATH>();
        SUB_PREFAB_PATH item = null;
        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_CANNON_DOWN_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "enemies/Cannon_down";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_CANNON_FIRE_DOWN_24, item);


        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_CANNON_LEFT_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "enemies/Cannon_left";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_CANNON_FIRE_LEFT_25, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_CANNON_UP_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "enemies/Cannon_up";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_CANNON_FIRE_UP_26, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_CANNON_RIGHT_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "enemies/Cannon_right";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_CANNON_FIRE_RIGHT_27, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_THORN_DOWN_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "traps/dynamic_wall_thorn_down_19";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_THORN_DOWN_19, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_THORN_LEFT_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "traps/dynamic_wall_thorn_left_20";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_THORN_LEFT_20, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_THORN_UP_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "traps/dynamic_wall_thorn_up_21";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_THORN_UP_21, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_THORN_RIGHT_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "traps/dynamic_wall_thorn_right_22";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_THORN_RIGHT_22, item);


        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_WALL_THORN_DOWN_10_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "basic/wall_thorn_down_10";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_DOWN_10, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_WALL_THORN_LEFT_11_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "basic/wall_thorn_left_11";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_LEFT_11, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_WALL_THORN_UP_12_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "basic/wall_thorn_up_12";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_UP_12, item);

        item = new SUB_PREFAB_PATH();
        item.pathInEditor = Defines.PREFAB_WALL_THORN_RIGHT_13_PATH;
        item.pathInGame = Defines.PREFAB_ROOT_PATH + "basic/wall_thorn_right_13";
        subEnemiesDict.Add(Defines.GAME_OBJ_TYPE.GOT_WALL_THORN_RIGHT_13, item);
    }

    /// <summary>
    /// Needs at least five fields, and field 0 is ignored; with fewer fields the default data is
    /// returned unchanged. For example, "x;24;0;26;19" gives leftTopId 24, rightTopId 0,
    /// rightBottomId 26 and leftBottomId 19, with rotationDirection 0 and stayTime 2.
    /// </summary>
    MultiFunctionPlatformData SetParamString(string param){
        MultiFunctionPlatformData ret = new MultiFunctionPlatformData();

        string[] dataArray = param.Split(';');
        if(dataArray.Length < 5){
            return ret;
        }
        // TryParse writes 0 to the out value when parsing fails, so an unreadable corner id
        // becomes 0 instead of throwing.
        int tempInt = 0;
        int.TryParse(dataArray[1], out tempInt);
        ret.leftTopId = tempInt;

        tempInt = 0;
        int.TryParse(dataArray[2], out tempInt);
        ret.rightTopId = tempInt;

        tempInt = 0;
        int.TryParse(dataArray[3], out tempInt);
        ret.rightBottomId = tempInt;

        tempInt = 0;
        int.TryParse(dataArray[4], out tempInt);
        ret.leftBottomId = tempInt;

        ret.rotationDirection = 0;
        if(dataArray.Length >= 6){
            int value = 0;
            int.TryParse(dataArray[5], out value);
            ret.rotationDirection = value;
        }

        // Defaults to 2 when field 6 is absent. Unlike the int fields, Single.Parse throws on a
        // value that is not a number.
        ret.stayTime = 2f;
        if(dataArray.Length >= 7){
            ret.stayTime = System.Single.Parse(dataArray[6]);
        }

        return ret;
    }

    GameObject CreateSubObjectInEditor(Defines.GAME_OBJ_TYPE type, GameObject parent, Vector3 localPos){
        return null;
    }

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y){
        return null;
    }

    /// <summary>
    /// Returns null when the type has no table entry or when no prefab is created. If the spawned
    /// object has a CannonControl, its fireMode is set to 1; objects without one are left
    /// unchanged.
    /// </summary>
    GameObject CreateSubObjectInGame(Defines.GAME_OBJ_TYPE type, GameObject parent, Vector3 localPos){
        if(!subEnemiesDict.ContainsKey(type)){
            return null;
        }
        GameObject p = CommonHelper.CreatePrefabAtPathInGame(subEnemiesDict[type].pathInGame);
        if(p){
            CannonControl control = p.GetComponent<CannonControl>();
            if(control){
                control.fireMode = 1;
            }
            // Parenting happens before localPosition is set, so the offset is measured from the
            // platform and not from the world origin.
            p.transform.SetParent(parent.transform);
            p.transform.localPosition = localPos;
        }
        return p;
    }

    /// <summary>
    /// Returns false only when the platform has no data component. Each stored id is cast to
    /// GAME_OBJ_TYPE and placed one unit out on X and Z at height 0. The results of the four spawns
    /// are ignored, so an unknown id just leaves that corner empty and the call still returns true.
    /// </summary>
    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam){
        MultiFunctionPlatformData data = go.GetComponent<MultiFunctionPlatformData>();
        if(!data){
            return false;
        }
        CreateSubObjectInGame((Defines.GAME_OBJ_TYPE)data.leftTopId, go, new Vector3(-1, 0, 1));
        CreateSubObjectInGame((Defines.GAME_OBJ_TYPE)data.rightTopId, go, new Vector3(1, 0, 1));
        CreateSubObjectInGame((Defines.GAME_OBJ_TYPE)data.rightBottomId, go, new Vector3(1, 0, -1));
        CreateSubObjectInGame((Defines.GAME_OBJ_TYPE)data.leftBottomId, go, new Vector3(-1, 0, -1));
        return true;
    }

    /// <summary>
    /// Returns false when the component is missing; otherwise the component writes its own fields,
    /// and their order is set by MultiFunctionPlatformData.
    /// </summary>
    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw){
        MultiFunctionPlatformData data = go.GetComponent<MultiFunctionPlatformData>();
        if(!data){
            return false;
        }
        data.SaveToBinFile(ref bw);
        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer){
        MultiFunctionPlatformData data = go.GetComponent<MultiFunctionPlatformData>();
        if(!data){
            return false;
        }
        data.SaveToJsonFile(ref writer);
        return true;
    }

    /// <summary>
    /// Returns a new data object filled from the reader; the read order must match what
    /// SaveToBinFile writes.
    /// </summary>
    public override Object LoadFromBinFile(ref BinaryReader br){
        MultiFunctionPlatformData ret = new MultiFunctionPlatformData();
        ret.LoadFromBinFile(ref br);
        return ret;
    }

    /// <summary>
    /// Copies all six settings onto the object's existing component. data must be a
    /// MultiFunctionPlatformData; any other type makes the as-casts null and these reads throw.
    /// </summary>
    public override bool SetDataToGameObjectComponent(ref GameObject go, Object data){
        MultiFunctionPlatformData d = go.transform.GetComponent<MultiFunctionPlatformData>();
        if(!d){
            return false;
        }
        d.leftTopId = (data as MultiFunctionPlatformData).leftTopId;
        d.rightTopId = (data as MultiFunctionPlatformData).rightTopId;
        d.rightBottomId = (data as MultiFunctionPlatformData).rightBottomId;
        d.leftBottomId = (data as MultiFunctionPlatformData).leftBottomId;
        d.rotationDirection = (data as MultiFunctionPlatformData).rotationDirection;
        d.stayTime = (data as MultiFunctionPlatformData).stayTime;
        return true;
    }

    public override string GetMapCfgString()
    {
        string cfgString = "2,";
        return cfgString;
    }
}
