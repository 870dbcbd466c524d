/*
 * Handler for magic boxes that moves their delay and duration settings between a parameter string,
 * the MagicBoxData component on a game object, and binary or JSON files. Export and component-copy
 * calls first look up that component and return false when it is absent, while loading builds a
 * fresh MagicBoxData and lets it read itself.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class MagicBox : GameObjBase{

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y){
        return null;
    }

    /// <summary>
    /// Field 0 is skipped; field 1 becomes delayTime and field 2 duration, so "a;0.5;3" gives 0.5
    /// and 3. Missing fields keep their defaults, and Single.Parse throws on a field that is not a
    /// number.
    /// </summary>
    MagicBoxData SetParamString(string param){
        MagicBoxData ret = new MagicBoxData();
        string[] dataArray = param.Split(';');
        if(dataArray.Length < 1){
            return ret;
        }
        if(dataArray.Length >= 2){
            ret.delayTime = System.Single.Parse(dataArray[1]);
        }
        if(dataArray.Length >= 3){
            ret.duration = System.Single.Parse(dataArray[2]);
        }
        return ret;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam){
        return true;
    }

    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw){
        MagicBoxData obj = go.GetComponent<MagicBoxData>();
        if(!obj){
            return false;
        }
        obj.SaveToBinFile(ref bw);
        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer){
        MagicBoxData obj = go.GetComponent<MagicBoxData>();
        if(!obj){
            return false;
        }
        obj.SaveToJsonFile(ref writer);
        return true;
    }

    public override Object LoadFromBinFile(ref BinaryReader br){
        MagicBoxData ret = new MagicBoxData();
        ret.LoadFromBinFile(ref br);
        return ret;
    }

    public override bool SetDataToGameObjectComponent(ref GameObject go, Object data){
        MagicBoxData obj = go.transform.GetComponent<MagicBoxData>();
        if(!obj){
            return false;
        }
        // data must be a MagicBoxData; any other type makes the as-casts null and these reads
        // throw.
        obj.delayTime = (data as MagicBoxData).delayTime;
        obj.duration = (data as MagicBoxData).duration;
        return true;
    }

    public override string GetMapCfgString()
    {
        string cfgString = "2,";
        return cfgString;
    }
}
