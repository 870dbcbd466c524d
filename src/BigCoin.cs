/*
 * Big coin map item whose handlers do no work: editor creation and binary loading return null, and
 * the export, post-creation and data-setting hooks report success without touching the object.
 */
using System.IO;
using LitJson;
using UnityEngine;

public class BigCoin : GameObjBase
{
    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y)
    {
        return null;
    }

    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw)
    {
        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer)
    {
        return true;
    }

    public override string GetMapCfgString()
    {
        // Casts the type to its integer value and appends the comma that separates neighbouring
        // config entries.
        return (int)Defines.GAME_OBJ_TYPE.GOT_BIG_COIN + ",";
    }

    public override Object LoadFromBinFile(ref BinaryReader br)
    {
        return null;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam)
    {
        return true;
    }

    public override bool SetDataToGameObjectComponent(ref GameObject go, Object data)
    {
        return true;
    }
}
