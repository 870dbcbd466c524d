/*
 * When an object tagged as player collides, this plays the start effects and hands the player to
 * PlayerControl.DoTeleport if this teleporter has a target. Otherwise it plays the end effects.
 * The effect systems are gathered once in Start from the "start_fx" and "end_fx" children.
 */
using UnityEngine;

public class TeleportControl : MonoBehaviour
{
    TeleportData teleportData;

    ParticleSystem[] start_fx;
    ParticleSystem[] end_fx;

    // Start is called before the first frame update
    void Start()
    {
        teleportData = GetComponent<TeleportData>();

        start_fx = transform.Find("start_fx").GetComponentsInChildren<ParticleSystem>();
        end_fx = transform.Find("end_fx").GetComponentsInChildren<ParticleSystem>();
    }

    void PlayStartFX(){
        foreach(ParticleSystem fx in start_fx){
            fx.Play();
        }

        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.TELEPORT);
    }

    void PlayEndFX()
    {
        foreach (ParticleSystem fx in end_fx)
        {
            fx.Play();
        }

        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.TELEPORT);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag.Equals(Defines.TAG_PLAYER)){
            PlayerControl pc = collision.gameObject.GetComponent<PlayerControl>();
           Debug.Log("---- teleport: myId=" + teleportData.id 
                     + ",targetId=" + teleportData.targetId
                     + ",pc.fromTeleportId=" + pc.fromTeleportId);
            // A targetId of 0 marks an exit-only teleporter. The fromTeleportId check sends a
            // player who arrived from teleporter 3 to the end effect instead, when this
            // teleporter's target is also 3.
            if (teleportData.targetId != 0 && teleportData.targetId != pc.fromTeleportId)
            {
                PlayStartFX();
                DoTeleport(collision.gameObject);
            }else
            {
                PlayEndFX();
            }
        }
    }

    void DoTeleport(GameObject player)
    {
        player.GetComponent<PlayerControl>().DoTeleport(teleportData, transform.position);
    }

}
