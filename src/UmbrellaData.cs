/*
 * Stores an umbrella's cool-down, scaling time, smallest and largest scale, and scale-up duration.
 * It saves them as binary or JSON and loads them from binary. It can also scale the cool-down once
 * by a global time factor.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class UmbrellaData : MonoBehaviour {
    public const int TYPE_ID = 2;
    [SerializeField]
    private float _coolDownTime = 2.0f;
    public float coolDownTime {
        get { return _coolDownTime; }
        set { _coolDownTime = value; }
    }
    //缩放时间
    [SerializeField]
    private float _scalingTime = 0.3f;
    public float scalingTime {
        get { return _scalingTime; }
        set { _scalingTime = value; }
    }
    //最小值
    [SerializeField]
    private Vector3 _minScale = new Vector3(0.5f, 0.5f, 0.5f);
    public Vector3 minScale {
        get { return _minScale; }
        set { _minScale = value; }
    }
    //最大值
    [SerializeField]
    private Vector3 _maxScale = new Vector3(2.0f, 2.0f, 2.0f);
    public Vector3 maxScale {
        get { return _maxScale; }
        set { _maxScale = value; }
    }
    //放大所需时间
    [SerializeField]
    private float _scaleUpDuration = 2.0f;
    public float scaleUpDuration {
        get { return _scaleUpDuration; }
        set { _scaleUpDuration = value; }
    }

    private void Reset() {
        _coolDownTime = 2.0f;
        _scalingTime = 0.3f;
        _minScale = new Vector3(0.5f, 0.5f, 0.5f);
        _maxScale = new Vector3(2.0f, 2.0f, 2.0f);
        _scaleUpDuration = 2.0f;
    }

    /// <summary>
    /// Layout: int type, then all floats: cool-down, scaling time, min scale x, y, z, max scale x,
    /// y, z, scale-up duration. LoadFromBinFile reads the same order.
    /// </summary>
    public void SaveToBinFile(ref BinaryWriter bw) {
        bw.Write(TYPE_ID);
        bw.Write(_coolDownTime);
        bw.Write(_scalingTime);
        bw.Write(_minScale.x);
        bw.Write(_minScale.y);
        bw.Write(_minScale.z);
        bw.Write(_maxScale.x);
        bw.Write(_maxScale.y);
        bw.Write(_maxScale.z);
        bw.Write(_scaleUpDuration);
    }

    public void LoadFromBinFile(ref BinaryReader br) {
        _coolDownTime = br.ReadSingle();
        _scalingTime = br.ReadSingle();
        _minScale.x = br.ReadSingle();
        _minScale.y = br.ReadSingle();
        _minScale.z = br.ReadSingle();
        _maxScale.x = br.ReadSingle();
        _maxScale.y = br.ReadSingle();
        _maxScale.z = br.ReadSingle();
        _scaleUpDuration = br.ReadSingle();
    }

    /// <summary>
    /// The JSON order differs from the binary one. Here scaleUpDuration comes before the two
    /// vectors, which CommonHelper writes under their names.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer) {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);
        writer.WritePropertyName("coolDownTime");
        writer.Write(coolDownTime);
        writer.WritePropertyName("scalingTime");
        writer.Write(scalingTime);
        writer.WritePropertyName("scaleUpDuration");
        writer.Write(scaleUpDuration);
        CommonHelper.SaveVector3ToJsonFile(ref writer, "minScale", minScale);
        CommonHelper.SaveVector3ToJsonFile(ref writer, "maxScale", maxScale);
    }

    /// <summary>
    /// Stops DataModified from multiplying the cool-down more than once.
    /// </summary>
    private bool dataModified = false;  //关卡数据修改调整受时间、速度影响，只改一次

    /// <summary>
    /// Only the cool-down is scaled. For example, 2 seconds with a factor of 1.5 becomes 3, and
    /// later calls leave it at 3.
    /// </summary>
    public void DataModified() {
        if (dataModified) {
            return;
        }
        _coolDownTime *= Data_Game.instance.GetTimeModifiedFactor();
        dataModified = true;
    }
}
