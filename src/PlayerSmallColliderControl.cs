using UnityEngine;

public class PlayerSmallColliderControl : MonoBehaviour {


    void Start() {

    }

    void Update() {

    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall")) {
            LevelControl.instance.playerSmallColliderTouchWall = true;
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall")) {
            LevelControl.instance.playerSmallColliderTouchWall = false;
        }
    }
}
