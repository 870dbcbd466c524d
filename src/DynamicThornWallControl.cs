/*
 * Makes a wall's thorns strike when a living, non-invincible player collides with it. The wall
 * first takes its attacking material, the thorns added through AddThorn are switched on 0.5 s
 * later, and after durationTime they are switched off and the normal material comes back.
 * SetMaterials and AddThorn should run before any collision, since the fields they fill start null
 * or empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicThornWallControl : MonoBehaviour {

    //这个地方的延时时间还不是可编辑的
    private static float delayTime = 0.5f; //延时0.5秒发生associated动作
    private static float durationTime = 0.2f; //发生动作的时间

    private Material normalMat;
    private Material attackingMat;

    //data mapping
    private void DataModified()
    {
        durationTime *= Data_Game.instance.GetTimeModifiedFactor();
    }

    public void SetMaterials(Material normalMat, Material attackingMat)
    {
        this.normalMat = normalMat;
        this.attackingMat = attackingMat;
    }

    public void AddThorn(GameObject thorn)
    {
        attackThorns.Add(thorn);
    }

    List<GameObject> attackThorns = new List<GameObject>();

    private void OnCollisionEnter(Collision collision)
    {
        if (!collision.transform.CompareTag(Defines.TAG_PLAYER))
        {
            return;
        }

        PlayerControl player = collision.transform.GetComponent<PlayerControl>();
        if (player.IsDead() || player.IsInvincible())
        {
            return;
        }
        else
        {
            CommonHelper.SetMatToGameObject(gameObject, attackingMat, Defines.TAG_DYNAMIC_THORN_WALL);
            // Each qualifying collision schedules its own attack, so two hits 0.1 s apart show and
            // hide the thorns twice.
            Invoke("TimeToAttack", delayTime);
        }
    }

    private void TimeToAttack()
    {
        foreach(GameObject go in attackThorns)
        {
            go.SetActive(true);
        }

        Invoke("TimeToHide", durationTime);
    }

    private void TimeToHide()
    {
        CommonHelper.SetMatToGameObject(gameObject, normalMat, Defines.TAG_DYNAMIC_THORN_WALL);

        foreach(GameObject go in attackThorns)
        {
            go.SetActive(false);
        }
    }
}
