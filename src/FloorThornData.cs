/*
 * Holds a floor spike's cooldown and attack duration, saves them as binary or JSON under type ID
 * 11, and scales both once by the global time factor.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class FloorThornData : MonoBehaviour {
	public const int TYPE_ID = 11;

	[SerializeField]
	private float _coolDownTime = 2f;
	public float coolDownTime{
		get{
			return _coolDownTime;
		}
		set{
			_coolDownTime = value;
		}
	}

	[SerializeField]
	private float _attackDuration = 1f;
	public float attackDuration{
		get{
			return _attackDuration;
		}
		set{
			_attackDuration = value;
		}
	}
	private void Reset(){
		_coolDownTime = 2f;
		_attackDuration = 1f;
	}
	
	public void SaveToBinFile( ref BinaryWriter bw ){
		//typeID
		bw.Write(TYPE_ID);
		
		bw.Write(_coolDownTime);
		bw.Write(_attackDuration);
	}
	
	/// <summary>
	/// Assumes the caller has already read the type ID that SaveToBinFile writes first.
	/// </summary>
	public void LoadFromBinFile( ref BinaryReader br ){
		_coolDownTime = br.ReadSingle();
		_attackDuration = br.ReadSingle();
	}

    public void SaveToJsonFile(ref JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);

        writer.WritePropertyName("coolDownTime");
        writer.Write((double)_coolDownTime);

        writer.WritePropertyName("attackDuration");
        writer.Write((double)_attackDuration);
    }

    private bool dataModified = false;
    /// <summary>
    /// Both durations use the time factor. With a factor of 0.5, a 2 second cooldown becomes 1 and
    /// a 1 second attack becomes 0.5. The flag stops a second call from halving them again.
    /// </summary>
    public void DataModified(){
        //if the data of this object has been modified as a global data
        if( dataModified ){
            return;
        }

        //modify data here
        _coolDownTime *= Data_Game.instance.GetTimeModifiedFactor();
        _attackDuration *= Data_Game.instance.GetTimeModifiedFactor();

        dataModified = true;
    }
}
