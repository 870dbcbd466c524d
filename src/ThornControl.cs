/*
 * Cycles a thorn between shown and hidden on ThornData timings, and kills the player on contact
 * only while shown. Hiding scales go to zero rather than deactivating it, and showing gives go the
 * local scale this object had in Start.
 */
using UnityEngine;

/// <summary>
/// thorn control
/// </summary>
public class ThornControl : MonoBehaviour {
	public ThornData data;
	public GameObject go;

	enum STATUS {
		STOPPED,
		SHOWING,
		COOLDOWN,
	}
	private STATUS curState;
	private float timer;
	private Vector3 oriScale;

	public bool IsCurShowing() {
		return curState == STATUS.SHOWING;
	}
	private void Start() {
		oriScale = transform.localScale;
	}
	private void FixedUpdate() {
		
		// STOPPED is only the initial state; after it the thorn alternates between SHOWING for
		// showDuration and COOLDOWN for coolDownTime.
		if (curState == STATUS.STOPPED) {
			ShowObj();

			timer = data.showDuration;
			curState = STATUS.SHOWING;
		} else if (curState == STATUS.SHOWING) {
			timer -= Time.fixedDeltaTime;
			if (timer <= 0) {
				ShowObj(false);
				curState = STATUS.COOLDOWN;
				timer = data.coolDownTime;
			}
		} else if (curState == STATUS.COOLDOWN) {
			timer -= Time.fixedDeltaTime;
			if (timer <= 0) {
				ShowObj(true);
				curState = STATUS.SHOWING;
				timer = data.showDuration;
			}
		}
	}

	private void ShowObj(bool show = true) {
		if (show) {
			go.transform.localScale = oriScale;
		} else {
			go.transform.localScale = Vector3.zero;
		}
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.transform.tag.Equals(Defines.TAG_PLAYER) && IsCurShowing()) {
			PlayerControl pc = collision.transform.GetComponent<PlayerControl>();
			if (pc) {
				if (!pc.IsDead()) {
					pc.KilledBy(gameObject);
				}
			}
		}
	}
}
