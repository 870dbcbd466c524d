/*
 * Counts how many Wall-layer triggers overlap this collider and copies whether any do into
 * LevelControl. Leaving one wall while still inside another keeps the flag true.
 */
using UnityEngine;

public class PlayerSmallColliderControl : MonoBehaviour {

    private int touchingWalls;

    void Start() {

    }

    void Update() {

    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall")) {
            touchingWalls++;
            LevelControl.instance.playerSmallColliderTouchWall = true;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall")) {
            touchingWalls--;
            LevelControl.instance.playerSmallColliderTouchWall = touchingWalls > 0;
        }
    }
}
