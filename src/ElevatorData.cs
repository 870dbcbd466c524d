/*
 * Holds an elevator's direction, length, speed, pause time and start and end positions, and saves
 * them as binary or JSON under type ID 10. Unlike the other hazards it has no DataModified, so
 * nothing here scales its speed or stay time.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class ElevatorData : MonoBehaviour {
	public const int TYPE_ID = 10;

	[SerializeField]
	private int _movingDirection = 0;
	public int movingDirection{
		get{
			return _movingDirection;
		}
		set{
			_movingDirection = value;	
		}
	}

	[SerializeField]
	private int _length = 1;
	public int length{
		get{
			return _length;
		}
		set{
			_length = value;
		}
	}

	[SerializeField]
	private float _movingSpeed = 15f;
	public float movingSpeed{
		get{
			return _movingSpeed;
		}
		set{
			_movingSpeed = value;
		}
	}

	[SerializeField]
	private float _stayTime = 2f;
	public float stayTime{
		get{
			return _stayTime;
		}
		set{
			_stayTime = value;
		}
	}

	/// <summary>
	/// Both positions default to y 0.5 with x and z at zero, and Reset restores the same value.
	/// </summary>
	[SerializeField]
	private Vector3 _movingStartPos = new Vector3(0,0.5f,0);
	public Vector3 movingStartPos{
		get{
			return _movingStartPos;
		}
		set{
			_movingStartPos = value;
		}
	}

	[SerializeField]
	private Vector3 _movingEndPos = new Vector3(0,0.5f,0);
	public Vector3 movingEndPos{
		get{
			return _movingEndPos;
		}
		set{
			_movingEndPos = value;
		}
	}

	private void Reset(){
		_movingDirection = 0;
		_length = 1;
		_movingSpeed = 15f;
		_stayTime = 2f;
		_movingStartPos = new Vector3(0,0.5f,0);
		_movingEndPos = new Vector3(0,0.5f,0);
	}

	/// <summary>
	/// Writes 44 bytes: the type ID, two ints, two floats, then six floats for start x, y, z and
	/// end x, y, z. LoadFromBinFile reads them back in exactly this order.
	/// </summary>
	public void SaveToBinFile( ref BinaryWriter bw ){
		//typeID
		bw.Write(TYPE_ID);
        bw.Write(_movingDirection);
        bw.Write(_length);
        bw.Write(_movingSpeed);
        bw.Write(_stayTime);

        bw.Write(_movingStartPos.x);
        bw.Write(_movingStartPos.y);
        bw.Write(_movingStartPos.z);

        bw.Write(_movingEndPos.x);
        bw.Write(_movingEndPos.y);
        bw.Write(_movingEndPos.z);
	}

	/// <summary>
	/// Reads from just past the type ID. The Vector3 components must be set through the backing
	/// fields, because the properties return copies.
	/// </summary>
	public void LoadFromBinFile( ref BinaryReader br ){
        _movingDirection = br.ReadInt32();
        _length = br.ReadInt32();
        _movingSpeed = br.ReadSingle();
        _stayTime = br.ReadSingle();

        _movingStartPos.x = br.ReadSingle();
        _movingStartPos.y = br.ReadSingle();
        _movingStartPos.z = br.ReadSingle();

        _movingEndPos.x = br.ReadSingle();
        _movingEndPos.y = br.ReadSingle();
        _movingEndPos.z = br.ReadSingle();
	}

    public void SaveToJsonFile(ref JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);

        writer.WritePropertyName("movingDirection");
        writer.Write(_movingDirection);

        writer.WritePropertyName("length");
        writer.Write(_length);

        writer.WritePropertyName("movingSpeed");
        writer.Write((double)_movingSpeed);

        writer.WritePropertyName("stayTime");
        writer.Write((double)_stayTime);

        // The positions are written through CommonHelper under the names movingStartPos and
        // movingEndPos, after the scalar properties.
        CommonHelper.SaveVector3ToJsonFile(ref writer, "movingStartPos", movingStartPos);
        CommonHelper.SaveVector3ToJsonFile(ref writer, "movingEndPos", movingEndPos);
    }
}
