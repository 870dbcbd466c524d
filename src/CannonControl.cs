/*
 * Fires bullets from a cannon using cooldown and bullet speed from the sibling CannonData, whose
 * DataModified runs before the timer is first set. In automatic mode (fireMode 0), a FixedUpdate
 * countdown fires one shot each time it reaches zero, and it counts only while the game has
 * started. Any other mode leaves firing to outside calls of FireOneShot.
 */
using UnityEngine;

public class CannonControl : MonoBehaviour {
    public GameObject bulletPrefab;
    public int fireDirection;
    public int fireMode; //0: auto; 1: manual

    //local properties
    private CannonData data;

    private float fireTimer;

    private GameObject bullet;

    void Start () {
        data = GetComponent<CannonData>();
        data.DataModified();
        fireTimer = data.coolDownTime;
    }

    private void FixedUpdate()
    {
        if (fireMode != 0)
        {
            return;
        }

        if (PlayerControl.instance.gameStarted)
        {
            fireTimer -= Time.fixedDeltaTime;

            // The timer restarts at the full cooldown and drops the overshoot, so with a 1.0 s
            // cooldown and 0.02 s steps a shot comes about every 50 steps.
            if (fireTimer <= 0.0f)
            {
                FireOneShot();
                fireTimer = data.coolDownTime;
            }
        }

    }

    public void FireOneShot()
    {
        transform.GetComponent<Animator>().Play("");
        bullet = Instantiate(bulletPrefab);

        CannonBulletControl bc = bullet.GetComponent<CannonBulletControl>();
        bc.fireDirection = fireDirection;
        bc.speed = data.bulletSpeed;

        Vector3 tmpPos = transform.position;
        tmpPos.y += 0.5f;

        // The bullet starts 0.5 above the cannon and 0.5 out toward the firing side, with down as
        // -z and up as +z; an unmatched fireDirection gets only the height offset.
        if (fireDirection == (int)CannonBulletControl.DIRECTION.DOWN)
        {
            tmpPos.z -= 0.5f;
        }
        else if (fireDirection == (int)CannonBulletControl.DIRECTION.LEFT)
        {
            tmpPos.x -= 0.5f;
        }
        else if (fireDirection == (int)CannonBulletControl.DIRECTION.UP)
        {
            tmpPos.z += 0.5f;
        }
        else if (fireDirection == (int)CannonBulletControl.DIRECTION.RIGHT)
        {
            tmpPos.x += 0.5f;
        }

        bullet.transform.position = tmpPos;

        //audio
        AudioManager.instance.PlaySFXAtPoint(AudioManager.SFX_TYPE.CANNON_FIRE, transform.position);

    }
}
