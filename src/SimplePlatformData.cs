/*
 * Stores a platform's stay time and rotation direction, saves them as binary or JSON, and loads
 * them from binary.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class SimplePlatformData : MonoBehaviour {
    public const int TYPE_ID = 9;

    [SerializeField]
    private float _stayTime = 2.0f;
    public float stayTime {
        get { return _stayTime; }
        set { _stayTime = value; }
    }

    [SerializeField]
    private int _rotationDirection;
    public int rotationDirection {
        get { return _rotationDirection; }
        set { _rotationDirection = value; }
    }

    private void Reset() {
        _rotationDirection = 0;
        _stayTime = 2.0f;
    }

    /// <summary>
    /// Layout: int type, int rotation, float stay time. LoadFromBinFile starts after the type and
    /// reads in the same order.
    /// </summary>
    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TYPE_ID);
        bw.Write(_rotationDirection);
        bw.Write(_stayTime);
    }

    public void LoadFromBinFile(ref BinaryReader br) {
        _rotationDirection = br.ReadInt32();
        _stayTime = br.ReadSingle();
    }

    /// <summary>
    /// Writes property pairs only; the enclosing object is left to the caller.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer) {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);
        writer.WritePropertyName("rotationDirection");
        writer.Write(_rotationDirection);
        writer.WritePropertyName("stayTime");
        writer.Write(_stayTime);
    }
}
