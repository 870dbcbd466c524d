/*
 * Holds a dragon hazard's direction, end distance, length, cooldown, speed, spawn position and
 * effect ID under type ID 12. Binary save and load must go through the fields in the same order.
 * JSON holds only the first five values after the type. DataModified scales the cooldown by the
 * time factor and the speed by the speed factor, once for each instance.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class DragonData : MonoBehaviour {
	public const int TYPE_ID = 12;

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
	private int _endPosDistance = 5;
	public int endPosDistance{
		get{
			return _endPosDistance;
		}
		set{
			_endPosDistance = value;
		}
	}

	[SerializeField]
	private int _length = 5;
	public int length{
		get{
			return _length;
		}
		set{
			_length = value;
		}
	}

	[SerializeField]
	private float _coolDownTime = 5f;
	public float coolDownTime{
		get{
			return _coolDownTime;
		}
		set{
			_coolDownTime = value;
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
	private Vector3 _spawnPos;
	public Vector3 spawnPos{
		get{
			return _spawnPos;
		}
		set{
			_spawnPos = value;
		}
	}

	[SerializeField]
	private int _wallFlashFxId;
	public int wallFlashFxId{
		get{
			return _wallFlashFxId;
		}
		set{
			_wallFlashFxId = value;
		}
	}

	private void Reset(){
		_movingDirection = 0;
		_endPosDistance = 5;
		_length = 5;

		_coolDownTime = 5f;
		_movingSpeed = 15f;

		_wallFlashFxId = 0;
	}

	/// <summary>
	/// Writes 40 bytes: 4 for the type ID, 12 for three ints, 8 for two floats, 12 for the spawn
	/// position's components and 4 for the effect ID.
	/// </summary>
	public void SaveToBinFile( ref BinaryWriter bw ){
		//typeID
		bw.Write(TYPE_ID);
        bw.Write(_movingDirection);
        bw.Write(_endPosDistance);
        bw.Write(_length);
        bw.Write(_coolDownTime);
        bw.Write(_movingSpeed);

        bw.Write(_spawnPos.x);
        bw.Write(_spawnPos.y);
        bw.Write(_spawnPos.z);

		bw.Write(_wallFlashFxId);
	}

	/// <summary>
	/// Expects the stream to be just past the type ID. Each Vector3 component is set on the field
	/// itself, because the property returns a copy of the struct.
	/// </summary>
	public void LoadFromBinFile( ref BinaryReader br ){
        _movingDirection = br.ReadInt32();
        _endPosDistance = br.ReadInt32();
        _length = br.ReadInt32();

        _coolDownTime = br.ReadSingle();
        _movingSpeed = br.ReadSingle();

        _spawnPos.x = br.ReadSingle();
        _spawnPos.y = br.ReadSingle();
        _spawnPos.z = br.ReadSingle();

		_wallFlashFxId = br.ReadInt32();
	}

    /// <summary>
    /// Writes properties only, with no object start or end, so the caller must already have opened
    /// a JSON object. Floats are widened to double for LitJson's Write.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);

        writer.WritePropertyName("movingDirection");
        writer.Write(_movingDirection);

        writer.WritePropertyName("endPosDistance");
        writer.Write(_endPosDistance);

        writer.WritePropertyName("length");
        writer.Write(_length);

        writer.WritePropertyName("coolDownTime");
        writer.Write((double)_coolDownTime);

        writer.WritePropertyName("movingSpeed");
        writer.Write((double)_movingSpeed);
    }

    private bool dataModified = false;
    /// <summary>
    /// Call this after loading. A later LoadFromBinFile replaces the scaled values while the flag
    /// stays set, so they would not be scaled again.
    /// </summary>
    public void DataModified(){
        //if the data of this object has been modified as a global data
        if( dataModified ){
            return;
        }

        //modify data here
        _coolDownTime *= Data_Game.instance.GetTimeModifiedFactor();
        _movingSpeed *= Data_Game.instance.GetSpeedModifiedFactor();

        dataModified = true;
    }
}
