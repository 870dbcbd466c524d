/*
 * A component with empty Start and Update methods and no fields.
 */
using UnityEngine;

public class GradientBKData : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
