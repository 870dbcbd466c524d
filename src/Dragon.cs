/*
 * Moves dragon settings between a DragonData component and binary or JSON files. Export reads the
 * component on the object and lets it write itself, and fails when the component is missing.
 * Loading fills a new DragonData from the reader, and SetDataToGameObjectComponent then copies the
 * loaded fields onto the component already on the target. A private parser builds a DragonData
 * from a semicolon separated string, with defaults for missing fields.
 */
using System.IO;
using LitJson;
using UnityEngine;

public class Dragon : GameObjBase {
    private static int LENGTH = 16;

    /// <summary>
    /// Fields follow index 0 in order: direction, end distance, length, cool down, speed. "d;1;8"
    /// gives direction 1, endPosDistance 8, length 5, coolDownTime 15 and movingSpeed 15.
    /// Unparsable integers become 0 because TryParse zeroes its output, while bad float text makes
    /// float.Parse throw.
    /// </summary>
    private DragonData SetParamString(string param) {
		DragonData returnData = new DragonData();

		string[] items = param.Split(';');
		if (items.Length < 1) {
			return returnData;
		}
		returnData.movingDirection = 0;
		if (items.Length >= 2) {
			int _movingDirection = 0;
			int.TryParse(items[1], out _movingDirection);
			returnData.movingDirection = _movingDirection;
		}
		returnData.endPosDistance = 5;
		if (items.Length >= 3) {
			int _endPosDistance = 5;
			int.TryParse(items[2], out _endPosDistance);
			returnData.endPosDistance = _endPosDistance;
		}
		returnData.length = 5;
		if (items.Length >= 4) {
			int _length = 0;
			int.TryParse(items[3], out _length);
			returnData.length = _length;
		}
		returnData.coolDownTime = 15f;
		if (items.Length >= 5) {
			returnData.coolDownTime = float.Parse(items[4]);
		}
        returnData.movingSpeed = 15f;
        if (items.Length >= 6) {
            returnData.movingSpeed = float.Parse(items[5]);
        }
        return returnData;
	}

	public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y) {
        return null;
	}

	public override bool PostCreateInstanceInGame(GameObject go, string objDataParam) {
        return true;
	}

	public override bool ExportToBinFile(GameObject go, ref BinaryWriter bw) {
		DragonData data = go.GetComponent<DragonData>();
		if (!data) {
			return false;
		}
        data.SaveToBinFile(ref bw);
		return true;
	}

	public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer) {
		DragonData data = go.GetComponent<DragonData>();
		if (!data) {
			return false;
		}
		data.SaveToJsonFile(ref writer);
        return true;
	}

	public override Object LoadFromBinFile(ref BinaryReader br) {
        DragonData data;
        data = new DragonData();
        data.LoadFromBinFile(ref br);
        return data;
	}

	/// <summary>
	/// Copies the seven loaded fields, spawn position and wall flash id included, onto the existing
	/// component.
	/// </summary>
	public override bool SetDataToGameObjectComponent(ref GameObject go, Object data) {
		DragonData c = go.transform.GetComponent<DragonData>();
		if (!c) {
			return false;
		}
		c.movingDirection = (data as DragonData).movingDirection;
		c.length = (data as DragonData).length;
		c.coolDownTime = (data as DragonData).coolDownTime;
		c.movingSpeed = (data as DragonData).movingSpeed;
        c.spawnPos = (data as DragonData).spawnPos;
        c.endPosDistance = (data as DragonData).endPosDistance;
        c.wallFlashFxId = (data as DragonData).wallFlashFxId;
        return true;
	}

	public override string GetMapCfgString() {
		return "2,";
	}
}
