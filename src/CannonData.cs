/*
 * Holds a cannon's cooldown and bullet speed, which can be edited in the inspector, and saves them
 * as binary or JSON under type ID 6. Save writes the type ID but load does not read it, so the
 * caller must consume the ID first. DataModified scales both values once.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class CannonData : MonoBehaviour {
	public const int TYPE_ID = 6;

	[SerializeField]
	private float _coolDownTime = 1.5f;
	public float coolDownTime{
		get{
			return _coolDownTime;
		}
		set{
			_coolDownTime = value;
		}
	}

	[SerializeField]
	private float _bulletSpeed = 15f;
	public float bulletSpeed
	{
		get{
			return _bulletSpeed;
		}
		set{
			_bulletSpeed = value;
		}
	}

	private void Reset(){
		_coolDownTime = 1.5f;
		_bulletSpeed = 15f;
	}

	/// <summary>
	/// Writes 12 bytes: the int type ID, then two 4-byte floats, in the order LoadFromBinFile reads
	/// them.
	/// </summary>
	public void SaveToBinFile( ref BinaryWriter bw ){
		//typeID
		bw.Write(TYPE_ID);
        bw.Write(_coolDownTime);
        bw.Write(_bulletSpeed);
	}

	public void LoadFromBinFile( ref BinaryReader br ){
        _coolDownTime = br.ReadSingle();
        _bulletSpeed = br.ReadSingle();
	}

    public void SaveToJsonFile(ref JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);

        writer.WritePropertyName("coolDownTime");
        writer.Write((double)coolDownTime);

        writer.WritePropertyName("bulletSpeed");
        writer.Write((double)bulletSpeed);
    }

    private bool dataModified = false;
    /// <summary>
    /// The flag makes the scaling run only once: with a speed factor of 2, a bullet speed of 15
    /// becomes 30, and a second call leaves it at 30.
    /// </summary>
    public void DataModified(){
        //if the data of this object has been modified as a global data
        if( dataModified ){
            return;
        }

        //modify data here
        _bulletSpeed *= Data_Game.instance.GetSpeedModifiedFactor();
        _coolDownTime *= Data_Game.instance.GetTimeModifiedFactor();

        dataModified = true;
    }
}
