/*
 * Kills a player who enters the trigger while this object is active, crediting the parent's
 * UmbrellaControl, unless auto road dot mode is on or the player is dead or invincible.
 */
using UnityEngine;

/// <summary>
/// umbrella weapon control
/// </summary>
public class UmbrellaWeaponControl : MonoBehaviour {

    private void OnTriggerEnter(Collider other) {
        if (Data_Game.instance.autoCreateRoadDotMode) {
            return;
        }
        if (other.gameObject.tag.Equals(Defines.TAG_PLAYER) && transform.gameObject.activeSelf) {
			UmbrellaControl uc = transform.parent.GetComponent<UmbrellaControl>();
            PlayerControl pc = other.gameObject.GetComponent<PlayerControl>();
            if (!pc.IsDead() && !pc.IsInvincible()) {
                pc.KilledBy(uc.gameObject);
            }
        }
    }
}
