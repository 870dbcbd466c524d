/*
 * Holds the settings of one platform kind: four corner ids, a stay time and a rotation direction.
 * It writes them as binary or JSON, and reads them back from binary. The binary record starts with
 * TYPE_ID, which the caller must read before calling LoadFromBinFile.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class MultiFunctionPlatformData : MonoBehaviour {
    /// <summary>
    /// Written first in both formats so a reader can tell which data class the record belongs to.
    /// </summary>
    public const int TYPE_ID = 8;

    [SerializeField]

    private int _leftTopId;
    public int leftTopId {
        get { return _leftTopId; }
        set { _leftTopId = value; }
    }

    [SerializeField]
    private int _rightTopId;
    public int rightTopId {
        get { return _rightTopId; }
        set { _rightTopId = value; }
    }

    [SerializeField]
    private int _rightBottomId;
    public int rightBottomId {
        get { return _rightBottomId; }
        set { _rightBottomId = value; }
    }

    [SerializeField]
    private int _leftBottomId;
    public int leftBottomId {
        get { return _leftBottomId; }
        set { _leftBottomId = value; }
    }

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

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; the values match the
    /// field initializers.
    /// </summary>
    private void Reset() {
        _leftTopId = 0;
        _rightTopId = 0;
        _rightBottomId = 0;
        _leftBottomId = 0;

        _rotationDirection = 0;
        _stayTime = 2.0f;
    }

    /// <summary>
    /// Layout: int type; four int ids in the order left top, right top, right bottom, left bottom;
    /// int rotation; float stay time. LoadFromBinFile must read the same order.
    /// </summary>
    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TYPE_ID);
        bw.Write(_leftTopId);
        bw.Write(_rightTopId);
        bw.Write(_rightBottomId);
        bw.Write(_leftBottomId);
        bw.Write(_rotationDirection);
        bw.Write(_stayTime);
    }

    /// <summary>
    /// Starts at the first id, not at the type.
    /// </summary>
    public void LoadFromBinFile(ref BinaryReader br) {
        _leftTopId = br.ReadInt32();
        _rightTopId = br.ReadInt32();
        _rightBottomId = br.ReadInt32();
        _leftBottomId = br.ReadInt32();
        _rotationDirection = br.ReadInt32();
        _stayTime = br.ReadSingle();
    }

    /// <summary>
    /// Writes property pairs only; the caller opens and closes the surrounding JSON object.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer) {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);
        writer.WritePropertyName("leftTopId");
        writer.Write(_leftTopId);
        writer.WritePropertyName("rightTopId");
        writer.Write(_rightTopId);
        writer.WritePropertyName("rightBottomId");
        writer.Write(_rightBottomId);
        writer.WritePropertyName("leftBottomId");
        writer.Write(_leftBottomId);
        writer.WritePropertyName("rotationDirection");
        writer.Write(_rotationDirection);
        writer.WritePropertyName("stayTime");
        writer.Write(_stayTime);
    }
}
