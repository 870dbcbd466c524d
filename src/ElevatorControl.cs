/*
 * Moves the object back and forth between two points taken from ElevatorData, pausing at each end,
 * and carries the player along by parenting them to it while they touch. When autoMove is set,
 * FixedUpdate runs a state machine: INIT, then start-to-end, cooldown, end-to-start, cooldown, and
 * round again. OnCollisionEnter attaches the player, clamps their local position and may shift one
 * endpoint by one unit depending on the side that was hit. OnCollisionExit, or a wall touch
 * reported by LevelControl, detaches them and restores the endpoints saved in Start. The endpoints
 * are edited on the ElevatorData component itself, so each change takes effect on the next
 * movement step.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ElevatorControl : MonoBehaviour
{
    private enum STATUS
    {
        INIT,
        START_MOVING_TO_END,
        END_MOVING_TO_START,
        COOLDOWN,
        STOPPED
    }

    public bool autoMove = true;

    // Private members.
    private ElevatorData data;
    private STATUS curState;
    /// <summary>
    /// lastState records which leg just finished, so COOLDOWN knows which leg to run next; it is
    /// only written on arrival at an end.
    /// </summary>
    private STATUS lastState;
    private GameObject target;
    private float timer;
    /// <summary>
    /// Endpoints as they were at Start, before any collision shifted them; both detach paths copy
    /// these back into data.
    /// </summary>
    private Vector3 oriMovingStartPos;
    private Vector3 oriMovingEndPos;
    /// <summary>
    /// The player's world position at the latest OnCollisionEnter, used to put the player back when
    /// a wall touch detaches them.
    /// </summary>
    private Vector3 playerInitPos;
    /// <summary>
    /// Objects currently parented to the elevator; the wall-touch path only handles the first
    /// entry.
    /// </summary>
    private List<GameObject> attachedgameObjects = new List<GameObject>();

    private Transform myTransform;

    // Use this for initialization
    private void Start()
    {
        myTransform = this.transform;
        data = this.GetComponent<ElevatorData>();

        // Vector3 is a struct, so these are copies that keep the original values while data's
        // endpoints are changed later.
        oriMovingStartPos = data.movingStartPos;
        oriMovingEndPos = data.movingEndPos;
    }

    public void Stop()
    {
        // STOPPED halts movement because FixedUpdate's switch has no case for it, so nothing is
        // moved.
        curState = STATUS.STOPPED;
    }

    private void FixedUpdate()
    {
        // With autoMove off, the wall-touch detach check below is skipped as well.
        if (!this.autoMove)
        {
            return;
        }

        float moveDistance = 0;
        switch (this.curState)
        {
            case STATUS.INIT:
                // INIT snaps to the start point in one step, and the leg toward the end begins on
                // the next fixed step.
                myTransform.position = data.movingStartPos;
                this.curState = STATUS.START_MOVING_TO_END;

                break;
            case STATUS.START_MOVING_TO_END:
                // The distance per fixed step is speed times step length; for example, speed 2
                // with a 0.02 s step gives 0.04 units.
                moveDistance = data.movingSpeed * Time.fixedDeltaTime;
                myTransform.position = Vector3.MoveTowards(myTransform.position, data.movingEndPos, moveDistance);

                // MoveTowards never overshoots and returns the target itself once it is within
                // reach, so exact equality reliably marks arrival.
                if (myTransform.position == data.movingEndPos)
                {
                    this.timer = data.stayTime;
                    this.lastState = this.curState;
                    this.curState = STATUS.COOLDOWN;
                }
                break;
            case STATUS.COOLDOWN:
                // The timer only counts down in fixed steps; for example, stayTime 1 with 0.02 s
                // steps waits 50 steps before the next leg.
                timer -= Time.fixedDeltaTime;
                if (this.timer <= 0)
                {
                    // Whichever leg just ended, the next one runs the opposite way.
                    if (lastState == STATUS.START_MOVING_TO_END)
                    {
                        this.curState = STATUS.END_MOVING_TO_START;
                    }
                    else
                    {
                        this.curState = STATUS.START_MOVING_TO_END;
                    }
                }
                break;
            case STATUS.END_MOVING_TO_START:
                moveDistance = data.movingSpeed * Time.fixedDeltaTime;

                myTransform.position = Vector3.MoveTowards(myTransform.position, data.movingStartPos, moveDistance);
                if (myTransform.position == data.movingStartPos)
                {
                    this.timer = data.stayTime;
                    this.lastState = this.curState;
                    this.curState = STATUS.COOLDOWN;
                }
                break;
        }

        // A wall touch reported by LevelControl while something is attached undoes the attachment:
        // the first attached object is unparented, moved back to where it stood when it landed,
        // and both endpoints are restored.
        if (attachedgameObjects.Count > 0 && LevelControl.instance.playerSmallColliderTouchWall)
        {
            Debug.Log("xxxx LevelControl.instance.playerSmallColliderTouchWall");
            // 玩家碰到其他物体(墙壁等), 将玩家解除绑定
            attachedgameObjects[0].transform.SetParent(null);
            attachedgameObjects[0].transform.position = playerInitPos;
            data.movingStartPos = oriMovingStartPos;
            data.movingEndPos = oriMovingEndPos;
            attachedgameObjects.Clear();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only the tagged player is handled, and everything below runs on each new contact, so
        // playerInitPos is overwritten and the list gains another entry each time.
        if (collision.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            this.target = collision.gameObject;
            // The first contact's normal decides which side was hit; each component is compared
            // with +1 or -1 within Defines.EPSILON.
            Vector3 touchSide = collision.contacts[0].normal;

            // 保存初始位置
            playerInitPos = this.target.transform.position;
            // 更新玩家位置
            this.attachedgameObjects.Add(this.target);
            // Parenting makes the player ride along and lets the checks below work in the
            // elevator's local space.
            this.target.transform.SetParent(this.transform);

            if (data.movingDirection == (int)Defines.DIRECTION.X)
            {
                // For travel along X, a normal of ±1 on z is a side contact and local x is clamped
                // into 0 to length - 1; for example, with length 3 a local x of 2.6 becomes 2.
                if (System.Math.Abs(touchSide.z - 1) < Defines.EPSILON
                    || System.Math.Abs(touchSide.z - (-1)) < Defines.EPSILON)
                {
                    if (this.target.transform.localPosition.x < 0f)
                    {
                        this.target.transform.localPosition = new Vector3(0, this.target.transform.localPosition.y, this.target.transform.localPosition.z);
                    }
                    else if (this.target.transform.localPosition.x > data.length - 1)
                    {
                        this.target.transform.localPosition = new Vector3((data.length - 1), this.target.transform.localPosition.y, this.target.transform.localPosition.z);
                    }
                }
                else if (System.Math.Abs(touchSide.x - 1) < Defines.EPSILON)
                {
                    // player在右边碰到
                    data.movingStartPos = new Vector3(data.movingStartPos.x + 1, data.movingStartPos.y, data.movingStartPos.z);
                }
                else if (System.Math.Abs(touchSide.x - (-1)) < Defines.EPSILON)
                {
                    // A normal of -1 on x puts the player at local x = length and pulls the end
                    // point back by one unit; a normal of +1 on x instead pushes the start point
                    // forward by one.
                    this.target.transform.localPosition = new Vector3(data.length, this.target.transform.localPosition.y, this.target.transform.localPosition.z);
                    // player在左边碰到
                    data.movingEndPos = new Vector3(data.movingEndPos.x - 1, data.movingEndPos.y, data.movingEndPos.z);
                }
            }
            else if (data.movingDirection == (int)Defines.DIRECTION.Z)
            {
                // For travel along Z, the same side check uses x, and local z is clamped into 0 to
                // length - 1 with a -0.001 tolerance at the low end; a normal of +1 on z extends
                // the end point by one unit.
                if (System.Math.Abs(touchSide.x - 1) < Defines.EPSILON
                    || System.Math.Abs(touchSide.x - (-1)) < Defines.EPSILON)
                {
                    // 只能通过这样子来判断 通过判断z轴来判断方向的
                    if (this.target.transform.localPosition.z < -0.001f)
                    {
                        this.target.transform.localPosition = new Vector3(this.target.transform.localPosition.x, this.target.transform.localPosition.y, 0);
                    }
                    else if (this.target.transform.localPosition.z > data.length - 1)
                    {
                        this.target.transform.localPosition = new Vector3(this.target.transform.localPosition.x, this.target.transform.localPosition.y, (data.length - 1));
                    }
                }
                else if (System.Math.Abs(touchSide.z - 1) < Defines.EPSILON)
                {
                    // 从z方向向着梯子走的方向碰到了梯子，调整结束位置
                    data.movingEndPos = new Vector3(data.movingEndPos.x, data.movingEndPos.y, data.movingEndPos.z + 1);
                }
                else if (System.Math.Abs(touchSide.z - (-1)) < Defines.EPSILON)
                {
                    // 和上面的判断一样的原因无法通过收尾判断
                    if (System.Math.Abs(this.target.transform.localPosition.x - 0f) < Defines.EPSILON)
                    {
                        // 当电梯方向和角色方向垂直的时候，角色会应为电梯而后退一段距离
                        this.target.transform.localPosition = new Vector3(this.target.transform.localPosition.x, this.target.transform.localPosition.y, (data.length));
                        // With a normal of -1 on z and local x at 0, the player goes to local z =
                        // length and the start point moves back one unit; with any other x they go
                        // to length - 1 and neither endpoint changes.
                        data.movingStartPos = new Vector3(data.movingStartPos.x, data.movingStartPos.y, data.movingStartPos.z - 1);
                    }
                    else
                    {
                        // 前进方向是向着z轴负方向的，直接将玩家压到最后一格的最后
                        this.target.transform.localPosition = new Vector3(this.target.transform.localPosition.x, this.target.transform.localPosition.y, (data.length - 1));
                    }
                }
            }
        }
    }

    private void ChildObjLocalPosModified(Vector3 touchSide, GameObject go)
    {
    }

    private void DelayAddParent()
    {
        this.attachedgameObjects.Add(this.target);
        this.target.transform.SetParent(this.transform);
    }

    /// <summary>
    /// Leaving contact unparents the player and restores both endpoints, undoing any shift made
    /// when they landed.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            Debug.Log("Elevator::OnCollisionExit");
            // 将玩家从绑定的对象中去掉，将父对象设置为空
            attachedgameObjects.Remove(collision.gameObject);
            collision.transform.SetParent(null);
            data.movingStartPos = oriMovingStartPos;
            data.movingEndPos = oriMovingEndPos;
        }
    }

}
