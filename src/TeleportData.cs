using System.IO;
using UnityEngine;
using LitJson;

public class TeleportData : MonoBehaviour {
    public const int TYPE_ID = 5;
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

    private void Reset() {   //Use this method to reset the values of the properties to their defaults.
        _id = 0;
        _targetId = 0;
        _targetPos = Vector3.zero;
    }

    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TYPE_ID);
        bw.Write(_id);
        bw.Write(_targetId);
        bw.Write(_targetPos.x);
        bw.Write(_targetPos.y);
        bw.Write(_targetPos.z);
    }

    public void LoadFromBinFile(ref BinaryReader br) {
        _id = br.ReadInt32();
        _targetId = br.ReadInt32();
        _targetPos.x = br.ReadSingle();
        _targetPos.y = br.ReadSingle();
        _targetPos.z = br.ReadSingle();
    }

    public void SaveToJsonFile(ref JsonWriter writer) {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);
        writer.WritePropertyName("id");
        writer.Write(id);
        writer.WritePropertyName("targetId");
        writer.Write(targetId);
        CommonHelper.SaveVector3ToJsonFile(ref writer, "targetPos", targetPos);
    }
}
