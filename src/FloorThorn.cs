/*
 * Floor thorn map item that moves cool down and attack duration between a FloorThornData component
 * and files. Export delegates to the component on the object, loading fills a new FloorThornData
 * from the reader, and SetDataToGameObjectComponent copies the two timings onto the object's
 * component. Editor creation and post-creation do nothing.
 */
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Diagnostics;

/// <summary>
/// create a floor thorn
/// </summary>
public class FloorThorn : GameObjBase {

	/// <summary>
	/// Index 1 is cool down and index 2 is attack duration, with defaults 2 and 1, so "t;3" yields
	/// 3 and 1. Unparsable numbers make float.Parse throw.
	/// </summary>
	private FloorThornData SetParamString(string param) {
		FloorThornData returnData = new FloorThornData();

		string[] items = param.Split(';');

		if (items.Length < 1) {
			return returnData;
		}
		returnData.coolDownTime = 2f;
		if (items.Length >= 2) {
			returnData.coolDownTime = float.Parse(items[1]);
		}
		returnData.attackDuration = 1f;
		if (items.Length >= 3) {
			returnData.attackDuration = float.Parse(items[2]);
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
		FloorThornData data = go.GetComponent<FloorThornData>();
		if (!data) {
			return false;
		}
		data.SaveToBinFile(ref bw);
		return true;
	}

	public override bool ExportToJsonFile(GameObject go, ref JsonWriter writer) {
		FloorThornData data = go.GetComponent<FloorThornData>();
		if (!data) {
			return false;
		}
		data.SaveToJsonFile(ref writer);
		return true;
	}

	public override Object LoadFromBinFile(ref BinaryReader br) {
		FloorThornData data;
		data = new FloorThornData();
		data.LoadFromBinFile(ref br);
		return data;
	}

	/// <summary>
	/// Returns false if the object has no FloorThornData.
	/// </summary>
	public override bool SetDataToGameObjectComponent(ref GameObject go, Object data) {
		FloorThornData c = go.transform.GetComponent<FloorThornData>();
		if (!c) {
			return false;
		}
		c.coolDownTime = (data as FloorThornData).coolDownTime;
		c.attackDuration = (data as FloorThornData).attackDuration;
		return true;
	}

	public override string GetMapCfgString() {
		return "2,";
	}
}
