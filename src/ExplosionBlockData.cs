/*
 * Holds the force of a block's explosion and how long its parts last, saved under type ID 4. There
 * is no difficulty scaling here.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class ExplosionBlockData : MonoBehaviour {
	public const int TYPE_ID = 4;

	[SerializeField]
	private float _explosionForce = 500f;
	public float explosionForce{
		get{
			return _explosionForce;
		}
		set{
			_explosionForce = value;
		}
	}
	
	[SerializeField]
	private float _partsDuration = 1.5f;
	public float partsDuration{
		get{
			return _partsDuration;
		}
		set{
			_partsDuration = value;
		}
	}

	private void Reset(){
		_explosionForce = 500f;
		_partsDuration = 1.5f;
	}

	/// <summary>
	/// Writes 12 bytes: the int type ID, then the force and the parts duration as floats, matching
	/// the load order.
	/// </summary>
	public void SaveToBinFile( ref BinaryWriter bw ){
		//typeID
		bw.Write(TYPE_ID);
		
		bw.Write(_explosionForce);
		bw.Write(_partsDuration);
	}
	
	public void LoadFromBinFile( ref BinaryReader br ){
		_explosionForce = br.ReadSingle();
		_partsDuration = br.ReadSingle();
	}

    /// <summary>
    /// The casts select LitJson's double overload. The defaults 500f and 1.5f widen to double
    /// exactly.
    /// </summary>
    public void SaveToJsonFile(ref JsonWriter writer)
    {
        writer.WritePropertyName("type");
        writer.Write(TYPE_ID);

        writer.WritePropertyName("explosionForce");
        writer.Write((double)explosionForce);

        writer.WritePropertyName("partsDuration");
        writer.Write((double)partsDuration);
    }
}
