/*
 * Stores a moving ball's attack rate, speed and path end points. It saves them as binary or JSON
 * and loads them from binary. It can also scale speed and attack rate once by global factors from
 * the game data.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class ThornBallData : MonoBehaviour {
    public const int TYPE_ID = 1;
    [SerializeField]
    private float _attackRate = 2.0f;
    public float attackRate {
        get { return _attackRate; }
        set { _attackRate = value; }
    }
    [SerializeField]
    private float _movingSpeed = 5.0f;
    public float movingSpeed {
        get { return _movingSpeed; }
        set { _movingSpeed = value; }
    }
    [SerializeField]
    private Vector3 _movingStartPos = new Vector3(0.0f, 0.5f, 0.0f);
    public Vector3 movingStartPos {
        get { return _movingStartPos; }
        set { _movingStartPos = value; }
    }
    [SerializeField]
    private Vector3 _movingEndPos = new Vector3(0.0f, 0.5f, 0.0f);
    public Vector3 movingEndPos {
        get { return _movingEndPos; }
        set { _movingEndPos = value; }
    }

    private void Reset() {
        _attackRate = 2.0f;
        _movingSpeed = 5.0f;
        _movingStartPos = new Vector3(0.0f, 0.5f, 0.0f);
        _movingEndPos = new Vector3(0.0f, 0.5f, 0.0f);
    }

    /// <summary>
    /// Layout: int type; attack rate; speed; then start and end positions as x, y, z floats.
    /// LoadFromBinFile reads the same sequence after the type.
    /// </summary>
    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TYPE_ID);
        bw.Write(_attackRate);
        bw.Write(_movingSpeed);
        bw.Write(_movingStartPos.x);
        bw.Write(_movingStartPos.y);
        bw.Write(_movingStartPos.z);
        bw.Write(_movingEndPos.x);
        bw.Write(_movingEndPos.y);
        bw.Write(_movingEndPos.z);
    }

    /// <summary>
    /// The two vectors go through CommonHelper under their own property names, after the scalar
    /// pairs.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer) {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);
        writer.WritePropertyName("attackRate");
        writer.Write(attackRate);
        writer.WritePropertyName("movingSpeed");
        writer.Write(movingSpeed);
        CommonHelper.SaveVector3ToJsonFile(ref writer, "movingStartPos", movingStartPos);
        CommonHelper.SaveVector3ToJsonFile(ref writer, "movingEndPos", movingEndPos);
    }

    public void LoadFromBinFile(ref BinaryReader br) {
        _attackRate = br.ReadSingle();
        _movingSpeed = br.ReadSingle();
        _movingStartPos.x = br.ReadSingle();
        _movingStartPos.y = br.ReadSingle();
        _movingStartPos.z = br.ReadSingle();
        _movingEndPos.x = br.ReadSingle();
        _movingEndPos.y = br.ReadSingle();
        _movingEndPos.z = br.ReadSingle();
    }

    /// <summary>
    /// Guards DataModified so the factors are not applied again to values that are already scaled.
    /// </summary>
    private bool dataModified = false;  //关卡数据修改调整受时间、速度影响，只改一次

    /// <summary>
    /// Multiplies the stored fields directly. For example, a speed of 5 with a factor of 0.8
    /// becomes 4 and stays 4 on later calls. Saving afterwards writes the scaled values.
    /// </summary>
    public void DataModified() {
        if (dataModified) {
            return;
        }
        _movingSpeed *= Data_Game.instance.GetSpeedModifiedFactor();
        _attackRate *= Data_Game.instance.GetTimeModifiedFactor();
        dataModified = true;
    }
}
