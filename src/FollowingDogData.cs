/*
 * Holds a chasing dog's lifetime, start delay and speed under type ID 7. Binary records carry only
 * lifetime and speed, so a loaded component keeps whatever start delay it already had. JSON
 * includes all three values. DataModified scales only the speed.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class FollowingDogData : MonoBehaviour {
	public const int TYPE_ID = 7;

	[SerializeField]
	private float _livingTime = 45f;
	public float livingTime{
		get{
			return _livingTime;
		}
		set{
			_livingTime = value;
		}
	}

	[SerializeField]
	private float _startMovingDelayTime = 3f;
	public float startMovingDelayTime{
		get{
			return _startMovingDelayTime;
		}
		set{
			_startMovingDelayTime = value;
		}
	}

	[SerializeField]
	private float _movingSpeed = 5f;
	public float movingSpeed{
		get{
			return _movingSpeed;
		}
		set{
			_movingSpeed = value;
		}
	}
	

	private void Reset(){
		_startMovingDelayTime = 3f;
		_livingTime = 45f;
		_movingSpeed = 5f;
	}
	
	/// <summary>
	/// Writes 12 bytes: type ID, lifetime, speed. The load reads the two floats in that order.
	/// </summary>
	public void SaveToBinFile( ref BinaryWriter bw ){
		//typeID
		bw.Write(TYPE_ID);
		
		bw.Write(_livingTime);
		bw.Write(_movingSpeed);
	}
	
	public void LoadFromBinFile( ref BinaryReader br ){
		_livingTime = br.ReadSingle();
		_movingSpeed = br.ReadSingle();
	}

    public void SaveToJsonFile(ref JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);

        writer.WritePropertyName("livingTime");
        writer.Write((double)livingTime);

        writer.WritePropertyName("startMovingDelayTime");
        writer.Write((double)startMovingDelayTime);

        writer.WritePropertyName("movingSpeed");
        writer.Write((double)movingSpeed);
    }

    private bool dataModified = false;
    /// <summary>
    /// Times are not scaled. With a speed factor of 1.5, the default speed of 5 becomes 7.5, and
    /// further calls leave it there.
    /// </summary>
    public void DataModified(){
        //if the data of this object has been modified as a global data
        if (dataModified)
        {
            return;
        }

        //modify data here
    	_movingSpeed *= Data_Game.instance.GetSpeedModifiedFactor();

        dataModified = true;
    }
}
