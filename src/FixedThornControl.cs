/*
 * Kills the player on trigger entry unless their movingTargetName starts with "Elevator" or they
 * are already dead or invincible.
 */
using UnityEngine;

public class FixedThornControl : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            // 杀死玩家
            var pc = other.transform.GetComponent<PlayerControl>();
            if (pc && !pc.movingTargetName.StartsWith("Elevator") && !pc.IsDead() && !pc.IsInvincible())
            {
                pc.KilledBy(gameObject);
            }
        }
    }
}
