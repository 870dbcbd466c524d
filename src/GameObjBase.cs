using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// base class of all map items
/// </summary>
public abstract class GameObjBase {
	//create an instance of it given param
	public abstract GameObject CreateInstanceInEditor(GameObject parent, 
        Vector3 pos, 
        ref Defines.MAP_CFG_ITEM[,] map, 
        int width, int height, int x, int y);

	// call this function after game object level is created
    public abstract bool PostCreateInstanceInGame(GameObject go, string objDataParam);

	// Save all datas to binary formated file
	public abstract bool ExportToBinFile(GameObject go, ref BinaryWriter bw);

	// Save all datas to json formated file.
	public abstract bool ExportToJsonFile(GameObject go, ref JsonWriter writer);

	// Load from binary file
	public abstract Object LoadFromBinFile(ref BinaryReader br);

	// After we load Object from file, we must set them to the actual gameobject. we will do this in this function.
	public abstract bool SetDataToGameObjectComponent(ref GameObject go, Object data);

	//Normally this function just like: return type + "," + parameter; but if you concat object(like FloorThorn) with other object,you must
	// rewrite this function to make sure every neibhouring object separated by , and different object has different format.
	public abstract string GetMapCfgString();
}
