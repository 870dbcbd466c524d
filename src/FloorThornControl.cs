/*
 * Switches a thorn object on and off in a loop: the first fixed step shows it for attackDuration
 * seconds, then it is hidden for coolDownTime, and the two phases keep alternating.
 */
using UnityEngine;

public class FloorThornControl : MonoBehaviour
{
    private enum STATUS
    {
        INIT,
        COOLDOWN,
        ATTACKING,
        STOPPED
    }

    [SerializeField]
    private GameObject attackThorn;

    private FloorThornData param;
    private STATUS curStatus;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        param = this.GetComponent<FloorThornData>();
        param.DataModified();
    }

    private void FixedUpdate()
    {
        if (curStatus == STATUS.INIT)
        {
            curStatus = STATUS.ATTACKING;
            ShowThorn();
            // Each phase sets the timer afresh rather than adding to it, so leftover time below
            // zero is dropped; for example, attackDuration 1 with 0.02 s steps shows the thorn for
            // 50 steps.
            timer = param.attackDuration;
        }
        else
        {
            if (curStatus == STATUS.ATTACKING)
            {
                timer -= Time.fixedDeltaTime;
                if (timer <= 0)
                {
                    curStatus = STATUS.COOLDOWN;
                    timer = param.coolDownTime;
                    HideThorn();
                }
            }
            else
            {
                if (curStatus == STATUS.COOLDOWN)
                {
                    timer -= Time.fixedDeltaTime;
                    if (timer <= 0)
                    {
                        curStatus = STATUS.ATTACKING;
                        timer = param.attackDuration;
                        ShowThorn();
                    }
                }
            }
        }
    }

    // 伸开
    private void ShowThorn()
    {
        attackThorn.SetActive(true);
    }

    // 收回
    private void HideThorn()
    {
        attackThorn.SetActive(false);
    }
}
