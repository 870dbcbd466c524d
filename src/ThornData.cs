/*
 * Stores a thorn trap's cool-down time and show duration, saves them as binary or JSON, and loads
 * them from binary.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class ThornData : MonoBehaviour {
    public const int TYPE_ID = 3;
    [SerializeField]
    private float _coolDownTime = 1.0f;
    public float coolDownTime {
        get { return _coolDownTime; }
        set { _coolDownTime = value; }
    }
    [SerializeField]
    private float _showDuration = 1.0f;
    public float showDuration {
        get { return _showDuration; }
        set { _showDuration = value; }
    }

    private void Reset() {   //Use this method to reset the values of the properties to their defaults.
        _coolDownTime = 1.0f;
        _showDuration = 1.0f;
    }

    /// <summary>
    /// Layout: int type, cool-down, show duration. LoadFromBinFile starts after the type and reads
    /// the two floats in that order.
    /// </summary>
    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TYPE_ID);
        bw.Write(_coolDownTime);
        bw.Write(_showDuration);
    }

    public void LoadFromBinFile(ref BinaryReader br) {
        _coolDownTime = br.ReadSingle();
        _showDuration = br.ReadSingle();
    }

    /// <summary>
    /// Writes property pairs only; the caller wraps them in an object.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer) {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);
        writer.WritePropertyName("coolDownTime");
        writer.Write(coolDownTime);
        writer.WritePropertyName("showDuration");
        writer.Write(showDuration);
    }
}
