using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// dynamic thorn wall, the same as thorn wall, but can create in game
/// </summary>
public class DynamicThornWall : FixedThornWall {
	public override GameObject CreateInstanceInEditor(GameObject parent, Vector3 pos, ref Defines.MAP_CFG_ITEM[,] map, int width, int height, int x, int y) {
        return null;
    }

	private void MakeNormalToDynamicTHornWallInEditor(GameObject go) {
		if (!go) {
			return;
		}
	}

	public override string GetMapCfgString() {
		return mapCfgString;
	}
}
