/*
 * Turns a platform in 90-degree steps of 15 degrees per fixed step. After each quarter turn it
 * moves every child cannon's fire direction one step, fires each cannon once, and waits stayTime
 * before turning again. rotationDirection 0 turns positively and any other value negatively. A
 * player touching the platform is parented to it and snapped to one of four local spots, then
 * unparented on leaving.
 */
using System.Collections.Generic;
using UnityEngine;

// 升级版旋转平台
public class MultiFunctionPlatformControl : MonoBehaviour
{
    private enum STATUS
    {
        NONE,
        ROTATING,
        ATTACKING,
        STAY
    }

    private MultiFunctionPlatformData param;
    private STATUS curStatus = STATUS.NONE;
    private float stayTimer;
    private Quaternion targetRotation;
    /// <summary>
    /// Absolute yaw in degrees, set directly as the world rotation on each rotating step.
    /// </summary>
    private int curAngles;
    private CannonControl[] ccs;
    private Transform myTransform;
    private List<GameObject> attachedgameObjects = new List<GameObject>();  // 站在平台上运动的对象

    void Start()
    {
        myTransform = this.transform;
        ccs = this.GetComponentsInChildren<CannonControl>();
        param = this.GetComponent<MultiFunctionPlatformData>();
    }

    void FixedUpdate()
    {
        // 等待旋转
        if (curStatus == STATUS.NONE)
        {
            curAngles = 0;
            curStatus = STATUS.ROTATING;
        }
        else if (curStatus == STATUS.ROTATING)
        {
            curAngles += param.rotationDirection == 0 ? 15 : -15;
            myTransform.rotation = Quaternion.Euler(0, curAngles, 0);
            // A quarter turn takes six fixed steps (15, 30 … 90); negative angles also pass this
            // check, since -90 % 90 is 0 in C#.
            if (curAngles % 90 == 0)
            {
                TurnRotation();
                curStatus = STATUS.ATTACKING;
            }

        }
        else if (curStatus == STATUS.ATTACKING)
        {
            Attacking();
            curStatus = STATUS.STAY;
            stayTimer = param.stayTime;
        }
        else if (curStatus == STATUS.STAY)
        {
            stayTimer -= Time.fixedDeltaTime;
            if (stayTimer <= 0)
            {
                curStatus = STATUS.ROTATING;
                // Only positive angles are reset here; after 360 the next turn starts again from
                // 0.
                if (curAngles >= 360)
                {
                    curAngles = 0;
                }
            }
        }
    }

    private void TurnRotation()
    {
        foreach (var cc in ccs)
        {
            // Fire directions wrap: past RIGHT they go back to 0, and below 0 they go to RIGHT.
            cc.fireDirection += param.rotationDirection == 0 ? 1 : -1;
            if (cc.fireDirection > (int)(CannonBulletControl.DIRECTION.RIGHT))
            {
                cc.fireDirection = 0;
            }
            else if (cc.fireDirection < 0)
            {
                cc.fireDirection = (int)(CannonBulletControl.DIRECTION.RIGHT);
            }
        }
    }

    private void Attacking()
    {
        foreach (var cc in ccs)
        {
            cc.FireOneShot();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            attachedgameObjects.Add(collision.gameObject);
            collision.transform.SetParent(myTransform);
            // Local x and z are snapped to ±1 by sign while y is kept; for example, (0.3, y, -0.7)
            // becomes (1, y, -1).
            Vector3 adjustedPos = new Vector3(0, collision.transform.localPosition.y, 0);
            if (collision.transform.localPosition.x < 0)
            {
                adjustedPos.x = -1;
            }
            else
            {
                adjustedPos.x = 1;
            }

            if (collision.transform.localPosition.z < 0)
            {
                adjustedPos.z = -1;
            }
            else
            {
                adjustedPos.z = 1;
            }

            collision.transform.localPosition = adjustedPos;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            attachedgameObjects.Remove(collision.gameObject);
            collision.transform.SetParent(null);
        }
    }

    public bool IsMoving()
    {
        // True only during the rotating steps, not while firing or staying.
        return curStatus == STATUS.ROTATING;
    }
}
