/*
 * Describes a level: its name, numeric ID, description and map configuration file path.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {

    public string Name;
    public int ID;
    public string Description;

    public string MapCfgFilePath;
}
