/*
 * Holds a magic box's delay and duration, saves them as binary or JSON under type ID 13, and
 * scales both once by the global time factor.
 */
using System.IO;
using UnityEngine;
using LitJson;

public class MagicBoxData : MonoBehaviour {
	public const int TYPE_ID = 13;
	
	[SerializeField]
	private float _delayTime = 0.8f;
	[SerializeField]
	private float _duration = 2.5f;

	/// <summary>
	/// Runs Reset on construction, which sets the same 0.8 and 2.5 second defaults as the field
	/// initializers.
	/// </summary>
	public MagicBoxData()
	{
		Reset();
	}
	public float delayTime {
		get {
			return _delayTime;
		}
		set {
			_delayTime = value;
		}
	}

	public float duration {
		get {
			return _duration;
		}
		set {
			_duration = value;
		}
	}
	
	private void Reset(){
		_delayTime = 0.8f;
		_duration = 2.5f;
	}
	
	public void SaveToBinFile( ref BinaryWriter bw ){
		bw.Write(TYPE_ID);
		bw.Write(_delayTime);
		bw.Write(_duration);
	}
	
	public void LoadFromBinFile( ref BinaryReader br ){
		_delayTime = br.ReadSingle();
		_duration = br.ReadSingle();
	}
	
	/// <summary>
	/// Widening to double keeps the float rounding: 0.8f is written as about 0.800000011920929,
	/// while 2.5f stays exact.
	/// </summary>
	public void SaveToJsonFile(ref JsonWriter writer)
	{
		writer.WritePropertyName("type");
		writer.Write(TYPE_ID);
		writer.WritePropertyName("delayTime");
		writer.Write((double)_delayTime);
		writer.WritePropertyName("duration");
		writer.Write((double)_duration);
	}


	private bool dataModified = false;
	/// <summary>
	/// With a time factor of 2, a delay of 0.8 becomes 1.6 and a duration of 2.5 becomes 5.
	/// </summary>
	public void DataModified(){
		//if the data of this object has been modified as a global data
		if( dataModified ){
			return;
		}
		
		//modify data here
		_delayTime *= Data_Game.instance.GetTimeModifiedFactor();
		_duration *= Data_Game.instance.GetTimeModifiedFactor();
		
		dataModified = true;
	}
}
