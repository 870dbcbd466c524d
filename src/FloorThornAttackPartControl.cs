/*
 * Kills the player on a physical collision with this part unless they are already dead.
 */
using UnityEngine;

public class FloorThornAttackPartControl : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            // 杀死玩家
            var pc = collision.transform.GetComponent<PlayerControl>();
            if (pc && !pc.IsDead())
            {
                pc.KilledBy(gameObject);
            }
        }
    }
}
