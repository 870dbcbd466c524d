/*
 * Holds a teleport's id, the id of the teleport it sends the player to, and a target position.
 * LoadFromBinFile overwrites all three from a BinaryReader.
 */
using System.IO;
using UnityEngine;

public class TeleportData : MonoBehaviour {
    [SerializeField]
    private int _id = 0;
    public int id {
        get { return _id; }
        set { _id = value; }
    }
    //id of the teleport this one sends the player to; 0: none
    [SerializeField]
    private int _targetId = 0;
    public int targetId {
        get { return _targetId; }
        set { _targetId = value; }
    }
    [SerializeField]
    private Vector3 _targetPos = Vector3.zero;
    public Vector3 targetPos {
        get { return _targetPos; }
        set { _targetPos = value; }
    }

    /// <summary>
    /// Reads 20 bytes in fixed order: id, targetId, then x, y and z of targetPos.
    /// </summary>
    public void LoadFromBinFile(ref BinaryReader br) {
        _id = br.ReadInt32();
        _targetId = br.ReadInt32();
        _targetPos.x = br.ReadSingle();
        _targetPos.y = br.ReadSingle();
        _targetPos.z = br.ReadSingle();
    }
}
