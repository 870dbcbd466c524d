/*
 * Handler for key objects whose editor, in-game, export, load and component-copy hooks do nothing
 * and report success or return null; only the map config string carries data.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class KeyBox : GameObjBase{
    
    public KeyBox(){
    }

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y){
        return null;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam){
        return true;
    }

    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw){
        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer){
        return true;
    }

    public override Object LoadFromBinFile(ref BinaryReader br){
        return null;
    }

    public override bool SetDataToGameObjectComponent(ref GameObject go, Object data){
        return true;
    }

    public override string GetMapCfgString()
    {
        // The enum is cast to int, so the string holds its number, not its name, followed by a
        // comma.
        string cfgString = (int)Defines.GAME_OBJ_TYPE.GOT_KEY + ",";
        return cfgString;
    }
}
