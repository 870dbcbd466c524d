/*
 * Handles the parameters of a trampoline map object: SetParamString parses a ';'-separated string
 * into direction, group id, item id and speed and keeps the raw string for GetMapCfgString. The
 * export methods have the TrampolineData component write itself to binary or JSON, LoadFromBinFile
 * reads a new data object, and SetDataToGameObjectComponent copies that object's fields onto an
 * existing component.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;

public class Trampoline : GameObjBase
{
    private string mapCfgString;

    private TrampolineData SetParamString(string param)
    {
        TrampolineData data = new TrampolineData();
        
        string[] temp = param.Split(';');
        // Fewer than four fields returns default data and leaves mapCfgString as it was; fields 1
        // to 3 use int.Parse and throw on non-numeric text.
        if (temp.Length < 4)
        {
            return data;
        }

        data.direction = int.Parse(temp[1]);
        data.groupId = int.Parse(temp[2]);
        data.itemId = int.Parse(temp[3]);

        // Speed defaults to 50 unless field 4 exists. Example: "t;1;2;3" gives direction 1, group
        // 2, item 3 and speed 50, and GetMapCfgString then returns "t;1;2;3,".
        data.speed = 50.0f;
        if (temp.Length >= 5)
        {
            data.speed = float.Parse(temp[4]);
        }

        mapCfgString = param;

        return data;
    }

    public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y)
    {
        return null;
    }

    public override bool PostCreateInstanceInGame(GameObject go, string objDataParam)
    {
        return true;
    }

    public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw)
    {
        TrampolineData data = go.GetComponent<TrampolineData>();
        if (!data)
        {
            return false;
        }

        data.SaveToBinFile(ref bw);

        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer)
    {
        TrampolineData data = go.GetComponent<TrampolineData>();
        if (!data)
        {
            return false;
        }

        data.SaveToJsonFile(ref writer);

        return true;
    }

    public override UnityEngine.Object LoadFromBinFile(ref BinaryReader br)
    {
        TrampolineData data = new TrampolineData();

        data.LoadFromBinFile(ref br);

        return data;
    }

    public override bool SetDataToGameObjectComponent(ref GameObject go, UnityEngine.Object data)
    {
        // Returns false when the object has no TrampolineData; a data argument of another type
        // makes each as-cast below null and throws.
        TrampolineData td = go.transform.GetComponent<TrampolineData>();
        if (!td)
        {
            return false;
        }

        td.direction = (data as TrampolineData).direction;
        td.groupId = (data as TrampolineData).groupId;
        td.itemId = (data as TrampolineData).itemId;
        td.speed = (data as TrampolineData).speed;
        td.originalPos = (data as TrampolineData).originalPos;

        return true;
    }

    public override string GetMapCfgString()
    {
        // If SetParamString never stored a string the field is null, and this returns just ",".
        return mapCfgString + ",";
    }
}
