/*
 * Handles the parameters of a platform map object. SetParamString splits a ';'-separated string,
 * ignoring its first field, into a rotation direction and a stay time. ExportToBinFile and
 * ExportToJsonFile look up the SimplePlatformData component and let it write itself;
 * LoadFromBinFile reads a fresh data object, which SetDataToGameObjectComponent then copies onto
 * an existing component.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;

public class SimplePlatform : GameObjBase
{
    private SimplePlatformData SetParamString(string param)
    {
        SimplePlatformData data = new SimplePlatformData();

        string[] temp = param.Split(';');
        if (temp.Length < 1)
        {
            return data;
        }

        // Field 1 goes through TryParse, so a missing or non-numeric value leaves rotation at 0.
        data.rotationDirection = 0;
        if (temp.Length >= 2)
        {
            int rot = 0;
            int.TryParse(temp[1], out rot);
            data.rotationDirection = rot;
        }

        // Field 2 uses float.Parse, which throws on non-numeric text; without it stayTime stays
        // 2.0. Example: "p;1;3.5" gives rotation 1 and stay 3.5, while "p" gives 0 and 2.0.
        data.stayTime = 2.0f;
        if (temp.Length >= 3)
        {
            data.stayTime = float.Parse(temp[2]);
        }
        return data;
    }

    public SimplePlatform()
    {
        ;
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
        SimplePlatformData data = go.GetComponent<SimplePlatformData>();
        // Returns false and writes nothing when the object lacks SimplePlatformData.
        if (!data)
        {
            return false;
        }

        data.SaveToBinFile(ref bw);

        return true;
    }

    public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer)
    {
        SimplePlatformData data = go.GetComponent<SimplePlatformData>();
        if (!data)
        {
            return false;
        }

        data.SaveToJsonFile(ref writer);

        return true;
    }

    public override UnityEngine.Object LoadFromBinFile(ref BinaryReader br)
    {
        SimplePlatformData data = new SimplePlatformData();

        data.LoadFromBinFile(ref br);

        return data;
    }

    public override bool SetDataToGameObjectComponent(ref GameObject go, UnityEngine.Object data)
    {
        SimplePlatformData smd = go.transform.GetComponent<SimplePlatformData>();
        if (!smd)
        {
            return false;
        }

        // data must be a SimplePlatformData; any other type makes the as-cast null and this line
        // throws.
        smd.rotationDirection = (data as SimplePlatformData).rotationDirection;
        smd.stayTime = (data as SimplePlatformData).stayTime;

        return true;
    }

    public override string GetMapCfgString()
    {
        return "2,";
    }
}
