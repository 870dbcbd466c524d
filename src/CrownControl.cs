/*
 * Spins a crown and, once the player collides with it, parents it one unit above the player. When
 * that player reaches the end point, the crown is detached and destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class CrownControl : MonoBehaviour
{
    private bool playerGot = false;
    private PlayerControl pc;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(Defines.TAG_PLAYER))
        {
            pc = collision.transform.GetComponent<PlayerControl>();

            AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.HIT_ROCK);

            transform.SetParent(collision.gameObject.transform);
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            transform.localPosition = new Vector3(0, 1, 0);
            playerGot = true;
        }
    }

    void Update ()
    {
        // Rotates 180 degrees per second about y, both before and after pickup.
        transform.Rotate(new Vector3(0, Time.deltaTime * 90.0f * 2, 0));

        if (pc && pc.IsReachToEndPoint())
        {
            transform.SetParent(null);
            Destroy(this.transform.gameObject);
        }

    }
}
