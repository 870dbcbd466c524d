using UnityEngine;

/// <summary>
/// umbrella control: the umbrella's weapons (its children with UmbrellaWeaponControl) rest at
/// minScale for coolDownTime, grow to maxScale in scaleUpDuration, then fold back to minScale in
/// scalingTime, over and over. A weapon kills the player it touches, so the grown umbrella
/// reaches the cells around it.
/// </summary>
public class UmbrellaControl : MonoBehaviour {
	enum STATUS {
		COOLDOWN,
		SCALING_UP,
		SCALING_DOWN,
	}
	private UmbrellaData data;
	private UmbrellaWeaponControl[] weapons;
	private STATUS curState;
	private float timer;

	private void Start() {
		data = GetComponent<UmbrellaData>();
		data.DataModified();
		weapons = GetComponentsInChildren<UmbrellaWeaponControl>(true);
		SetWeaponScale(0f);
		curState = STATUS.COOLDOWN;
		timer = 0f;
	}

	private void FixedUpdate() {
		timer += Time.fixedDeltaTime;
		if (curState == STATUS.COOLDOWN) {
			if (timer >= data.coolDownTime) {
				curState = STATUS.SCALING_UP;
				timer = 0f;
			}
		} else if (curState == STATUS.SCALING_UP) {
			SetWeaponScale(Progress(data.scaleUpDuration));
			if (timer >= data.scaleUpDuration) {
				curState = STATUS.SCALING_DOWN;
				timer = 0f;
			}
		} else if (curState == STATUS.SCALING_DOWN) {
			SetWeaponScale(1f - Progress(data.scalingTime));
			if (timer >= data.scalingTime) {
				curState = STATUS.COOLDOWN;
				timer = 0f;
			}
		}
	}

	// share of the duration passed, from 0 to 1
	private float Progress(float duration) {
		if (duration <= 0f || timer >= duration) {
			return 1f;
		}
		return timer / duration;
	}

	// t 0: minScale, t 1: maxScale
	private void SetWeaponScale(float t) {
		Vector3 scale = data.minScale + (data.maxScale - data.minScale) * t;
		foreach (UmbrellaWeaponControl weapon in weapons) {
			weapon.transform.localScale = scale;
		}
	}
}
