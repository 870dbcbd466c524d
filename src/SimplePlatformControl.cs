/*
 * Rotates a platform about the vertical axis in quarter turns, pausing between turns, and carries
 * the player by parenting it to the platform while they touch. Settings come from a
 * SimplePlatformData on the same object, read in Start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// simple platform control
/// </summary>
public class SimplePlatformControl : MonoBehaviour {

	private SimplePlatformData param;
    enum STATUS {
		NONE,
		ROTATING,
		STAY,
	}
	private STATUS curStatus;
	private List<GameObject> attachedgameObjects = new List<GameObject>();
	private float stayTimer;
	private Quaternion targetRotation;
	private int curAngles;
	private Transform myTransform;

	// Use this for initialization
	void Start () {
		myTransform = GetComponent<Transform>();
		param = GetComponent<SimplePlatformData>();
	}
	
	void FixedUpdate () {
		if (curStatus == STATUS.NONE) {
			curAngles = 0;
			curStatus = STATUS.ROTATING;
			return;
		}
		if (curStatus == STATUS.ROTATING) {
			// Each fixed step turns 15 degrees, so a quarter turn takes six steps; direction 0
			// turns positively and any other value negatively.
			curAngles += param.rotationDirection == 0 ? 15 : -15;
			myTransform.rotation = Quaternion.Euler(0, curAngles, 0);
			if (curAngles % 90 == 0) {
				curStatus = STATUS.STAY;
				stayTimer = param.stayTime;
			}
		} else if (curStatus == STATUS.STAY) {
			stayTimer -= Time.fixedDeltaTime;
			if (stayTimer <= 0) {
				curStatus = STATUS.ROTATING;
				// The angle wraps to 0 only at 360 or above; when turning the negative way it
				// keeps falling below zero.
				if (curAngles >= 360) {
					curAngles = 0;
				}
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.collider.CompareTag(Defines.TAG_PLAYER)) {
			attachedgameObjects.Add(collision.collider.gameObject);
			collision.collider.transform.SetParent(transform);
		}
	}

    void OnCollisionExit(Collision collision) {
        if (collision.transform.tag.Equals(Defines.TAG_PLAYER)) {
			attachedgameObjects.Remove(collision.gameObject);
			collision.transform.SetParent(null);
		}
    }

	public bool IsMoving() {
		return curStatus == STATUS.ROTATING;
	}
}
