/*
 * A road dot that spins at a random 5 to 19 degrees per second. When the player touches it, it
 * adds one dot to LevelControl and destroys itself.
 */
using UnityEngine;

public class RoadDotControl : MonoBehaviour {

    public Material[] mats;
    public float changeInterval = 0.8f;
    Renderer rend;

    [SerializeField]
    private int maxAttachedRoadDotsNum = 15;

    private bool invalid = false;

    int rotateSpeed;

    // Use this for initialization
    void Start() {
        rotateSpeed = Random.Range(5, 20);
    }

    // Update is called once per frame
    void Update() {
        transform.Rotate(0f, Time.deltaTime * rotateSpeed, 0);
    }

    void OnTriggerEnter(Collider other) {
        // Touches are ignored while road dots are in auto-create mode, and after SetInvalid.
        if (Data_Game.instance.autoCreateRoadDotMode || invalid) {
            return;
        }

        if (other.tag.Equals(Defines.TAG_PLAYER)) {
            OnPlayerTouchsMe(other.gameObject);
        }
    }

    [SerializeField]
    private GameObject roadDotPrefab;
    void OnPlayerTouchsMe(GameObject player) {
        LevelControl.instance.AddRoadDots(1);
        Destroy(gameObject);
    }

    public void SetInvalid() {
        invalid = true;
    }
}
