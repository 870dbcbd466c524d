/*
 * Acts as a trigger that, when the player first enters, starts recording the player's movement
 * directions and after a delay spawns a dog that replays them. The first entry is the player's
 * current direction, and further entries arrive through PlayerMoving while the box is subscribed
 * to the player. FollowingPlayer unsubscribes, spawns the dog at the box's position, hands over
 * the queue and deactivates the box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowingDogBoxControl : MonoBehaviour
{
    public GameObject dogPrefab;
    public class PLAYER_MOVING_ITEM
    {
        public Vector3 direction;
        /// <summary>
        /// Instance ID filled in by PlayerControl.GetCurMovingDirection alongside the direction.
        /// </summary>
        public int stopMovingTargetInstanceId;
    }

    // private members
    private FollowingDogData data;
    private GameObject player;
    private Queue<PLAYER_MOVING_ITEM> playerMoveDirectionQueue;
    private bool actived;
    private PlayerControl pc;
    private Vector3 lastDir;

    // Start is called before the first frame update
    void Start()
    {
        data = this.GetComponent<FollowingDogData>();
        data.DataModified();

        playerMoveDirectionQueue = new Queue<PLAYER_MOVING_ITEM>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (Data_Game.instance.autoCreateRoadDotMode)
        {
            return;
        }

        if (other.gameObject.tag.Equals(Defines.TAG_PLAYER) && !actived)
        {
            // actived makes the box react to the first player entry only.
            actived = true;
            player = other.gameObject;
            pc = player.GetComponent<PlayerControl>();
            // 记录下玩家当前的方向
            PLAYER_MOVING_ITEM item = new PLAYER_MOVING_ITEM();
            item.direction = pc.GetCurMovingDirection(out item.stopMovingTargetInstanceId);
            playerMoveDirectionQueue.Enqueue(item);
            lastDir = playerMoveDirectionQueue.Peek().direction;
            // 向玩家回调消息，当前方向变化时，会调用PlayerMoving函数通知
            pc.SubscriptionMovingMessage(this.transform.gameObject);
            // 等一会再生成小狗
            Invoke("FollowingPlayer", data.startMovingDelayTime);
        }
    }

    // 释放小狗
    private void FollowingPlayer()
    {
        // 停止监听player的运动方向变化
        pc.UnsubscriptionMovingMessage(this.transform.gameObject);
        // 释放小狗
        GameObject dog = Instantiate(dogPrefab);
        dog.transform.position = this.transform.position;
        // The dog drains this queue into its own, so the box's queue is left empty.
        dog.GetComponent<FollowingDogControl>().SetFollowingInfo(player, data.movingSpeed, data.livingTime, ref playerMoveDirectionQueue);
        // 将自己销毁吧
        this.transform.gameObject.SetActive(false);

        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.DOG_SHOW);
    }

    // player会调用该回调函数通知当前方向
    public void PlayerMoving(PLAYER_MOVING_ITEM pmItem)
    {
        // 记录player的移动
        playerMoveDirectionQueue.Enqueue(pmItem);
    }

    private void OnDestroy()
    {
        if (pc)
        {
            // Unsubscribing here covers the box being destroyed before the delayed spawn runs.
            pc.UnsubscriptionMovingMessage(this.transform.gameObject);
        }
    }
}
