/*
 * Moves a spawned dog through the same sequence of directions the player took, and kills the
 * player on contact. SetFollowingInfo takes over the recorded queue, subscribes to further player
 * moves and schedules removal after livingTime. Each leg dequeues a direction, casts a ray along
 * it and remembers the instance ID of the object hit. The dog then moves every fixed step until
 * its trigger enters that object, where the next queued direction starts or the dog stops. The dog
 * is also removed once the player reaches the end point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 小狗移动时，始终朝着目标轨迹前进
public class FollowingDogControl : MonoBehaviour
{
    private GameObject target;
    private float movingSpeed;
    private float livingTime;
    private static float recordingTargetInterval = 0.02f;    // 记录目标坐标时的间隔时间 单位：s
    private float recordingTargetTimer = recordingTargetInterval;
    private Queue<FollowingDogBoxControl.PLAYER_MOVING_ITEM> targetPosQueue = new Queue<FollowingDogBoxControl.PLAYER_MOVING_ITEM>();

    private PlayerControl pc;
    private Vector3 curTowardsDirection;
    /// <summary>
    /// Instance ID of the object expected at the end of the current leg.
    /// </summary>
    private int curTowardsTarget;
    private bool curTowardsTargetSet;
    private Vector3 lastDir;
    /// <summary>
    /// True while a leg is running; FixedUpdate only starts a new leg when this is false.
    /// </summary>
    private bool moving;
    private Transform myTransform;

    // Start is called before the first frame update
    void Start()
    {
        myTransform = this.transform;
        LevelControl.instance.FollowingDogAppear();
    }

    private void FixedUpdate()
    {
        if (!target)
        {
            return;
        }

        // 到达终点消失
        if (pc && pc.IsReachToEndPoint())
        {
            DestroyMyself();
            return;
        }

        // When idle with items queued, the next one is taken; a zero direction is consumed without
        // starting a leg.
        if (!moving && targetPosQueue.Count > 0)
        {
            FollowingDogBoxControl.PLAYER_MOVING_ITEM pmItem = targetPosQueue.Dequeue();
            curTowardsDirection = pmItem.direction;

            if (curTowardsDirection != Vector3.zero)
            {
                float distanceX = 0.2f;
                float distanceY = -0.4f;     // y轴在头的下方
                float distanceZ = 0.2f;      // z轴在身体的前方
                LayerMask layerMask = (1 << 9) | (1 << 11);

                // 记录下碰撞目标
                RaycastHit hit;
                // The ray starts at the position shifted by -0.2 on x, +0.4 on y and -0.2 on z,
                // reaches 1000 units and tests only the layers in layerMask; on a miss,
                // curTowardsTarget keeps its previous value.
                if (Physics.Raycast(myTransform.position - new Vector3(distanceX, distanceY, distanceZ), curTowardsDirection, out hit, 1000, layerMask))
                {
                    curTowardsTarget = hit.transform.gameObject.GetInstanceID();
                }

                moving = true;
            }
        }

        if (moving)
        {
            SetFaceDirection(curTowardsDirection);
            // Moves in world space by speed times step length each fixed step; for example, speed
            // 3 with 0.02 s steps moves 0.06 units.
            myTransform.Translate(curTowardsDirection * movingSpeed * Time.fixedDeltaTime, Space.World);
        }
    }

    private void SetFaceDirection(Vector3 direction)
    {
        // Only the four horizontal unit directions set a yaw; any other vector leaves the rotation
        // unchanged.
        if (direction == Vector3.left)
        {
            transform.localRotation = Quaternion.Euler(0, -90, 0);
        }
        else if (direction == Vector3.right)
        {
            transform.localRotation = Quaternion.Euler(0, 90, 0);
        }
        else if (direction == Vector3.forward)
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else if (direction == Vector3.back)
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The player check comes first, so touching the player never advances the path.
        if (other.gameObject.tag.Equals(Defines.TAG_PLAYER) && !pc.IsDead() && !pc.IsInvincible())
        {
            pc.KilledBy(gameObject);
        }
        else if (other.gameObject.GetInstanceID() == curTowardsTarget)
        {
            // 如果不是已取得的停止目标
            if (targetPosQueue.Count > 0)
            {
                // Reaching the stop object starts the next leg at once and moves one step
                // immediately; with nothing queued, the dog halts until FixedUpdate finds a new
                // item.
                FollowingDogBoxControl.PLAYER_MOVING_ITEM pmItem = targetPosQueue.Dequeue();
                curTowardsDirection = pmItem.direction;

                if (curTowardsDirection != Vector3.zero)
                {
                    float distanceX = 0.2f;
                    float distanceY = -0.4f;     // y轴在头的下方
                    float distanceZ = 0.2f;      // z轴在身体的前方
                    LayerMask layerMask = (1 << 9) | (1 << 11);
                    RaycastHit hit;
                    // 记录下碰撞目标
                    if (Physics.Raycast(myTransform.position - new Vector3(distanceX, distanceY, distanceZ), curTowardsDirection, out hit, 1000, layerMask))
                    {
                        curTowardsTarget = hit.transform.gameObject.GetInstanceID();
                    }
                    else
                    {
                        Debug.Log("!!!!!!!!!! Following dog! FOUND NO TARGET!!!!!");
                    }

                    myTransform.Translate(curTowardsDirection * movingSpeed * Time.fixedDeltaTime, Space.World);
                    moving = true;
                }
            }
            else
            {
                moving = false;
                myTransform.Translate(Vector3.zero);
            }
        }
    }

    public void SetFollowingInfo(GameObject target, float movingSpeed, float livingTime, ref Queue<FollowingDogBoxControl.PLAYER_MOVING_ITEM> targetMovingDirQueue)
    {
        // Drains the box's queue in order, so the dog replays the recorded moves from the first
        // one; lastDir ends up as the last drained direction.
        while (targetMovingDirQueue.Count > 0)
        {
            var item = targetMovingDirQueue.Dequeue();
            lastDir = item.direction;
            targetPosQueue.Enqueue(item);
        }

        pc = target.GetComponent<PlayerControl>();
        this.target = target;
        this.movingSpeed = movingSpeed;
        this.livingTime = livingTime;

        // 向player连接运动方向变化，player方向变化时，调用PlayerMoving进行通知
        pc.SubscriptionMovingMessage(this.transform.gameObject);
        // Removal is scheduled regardless of progress; DestroyMyself can also run earlier from the
        // end-point check.
        Invoke("DestroyMyself", this.livingTime);
    }

    private void DestroyMyself()
    {
        // Destroy takes effect at the end of the frame, so the LevelControl notification after it
        // still runs.
        Destroy(this.gameObject);
        LevelControl.instance.FollowingDogDisappear();
    }

    // player会调用该回调函数通知当前方向
    public void PlayerMoving(FollowingDogBoxControl.PLAYER_MOVING_ITEM pmItem)
    {
        // 记录player的移动
        targetPosQueue.Enqueue(pmItem);
    }

    private void OnDestroy()
    {
        if (pc)
        {
            pc.UnsubscriptionMovingMessage(this.transform.gameObject);
        }
    }
}
