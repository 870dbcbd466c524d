/*
 * Stores a trampoline's direction, group, item number within the group, bounce speed and original
 * board position, and saves them to or loads them from binary.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class TrampolineData : MonoBehaviour {
    public const int TYPE_ID = 14;

    // 弹跳方向
    [SerializeField]
    private int _direction = 0;
    public int direction {
        get { return _direction; }
        set { _direction = value; }
    }

    // 组号
    [SerializeField]
    private int _groupId = 0;
    public int groupId {
        get { return _groupId; }
        set { _groupId = value; }
    }

    // 组内编号
    [SerializeField]
    private int _itemId = 0;
    public int itemId {
        get { return _itemId; }
        set { _itemId = value; }
    }

    // 弹跳速度
    [SerializeField]
    private float _speed = 50.0f;
    public float speed {
        get { return _speed; }
        set { _speed = value; }
    }

    // 棋盘格上的原始位置
    [SerializeField]
    private Vector3 _origialPos = Vector3.zero;
    public Vector3 originalPos {
        get { return _origialPos; }
        set { _origialPos = value; }
    }

    /// <summary>
    /// Matches the field initializers. Unity calls it when the component is added or reset in the
    /// editor.
    /// </summary>
    private void Reset() {
        _direction = 0 ;
        _groupId = 0;
        _itemId = 0;
        _speed = 50;
        _origialPos = Vector3.zero;
    }

    /// <summary>
    /// Layout: int type; three ints for direction, group and item; float speed; then the position
    /// as x, y, z floats.
    /// </summary>
    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TrampolineData.TYPE_ID);
        bw.Write(_direction);
        bw.Write(_groupId);
        bw.Write(_itemId);
        bw.Write(_speed);
        bw.Write(_origialPos.x);
        bw.Write(_origialPos.y);
        bw.Write(_origialPos.z);
    }

    /// <summary>
    /// Reads from the direction onward, so the caller must already have read the type.
    /// </summary>
    public void LoadFromBinFile(ref BinaryReader br) {
        _direction = br.ReadInt32();
        _groupId = br.ReadInt32();
        _itemId = br.ReadInt32();
        _speed = br.ReadSingle();
        _origialPos.x = br.ReadSingle();
        _origialPos.y = br.ReadSingle();
        _origialPos.z = br.ReadSingle();
    }

    public void SaveToJsonFile(ref JsonWriter writer) { }
}
