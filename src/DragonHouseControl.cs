/*
 * Spawns dragons on a repeating cycle driven by Update. Each cycle has a cooldown from the sibling
 * DragonData, then a 2 s warning that shows the object named DragonWallFlash_ plus wallFlashFxId,
 * then one dragon launched from the house. If no object has that name, the cycle runs the same
 * without the warning. Unlike the cannon, this countdown does not wait for the game to start.
 */
using UnityEngine;

public class DragonHouseControl : MonoBehaviour {
    
    private DragonData param;

    private static float warningTimer = 2.0f;

    [SerializeField]
    private GameObject dragonPrefab;

    [SerializeField]
    private GameObject warningFxPrefab;

    private GameObject warningFx;
    private enum STATUS
    {
        INIT,
        COOLDOWN,
        FLASH_WARNING,
        SPWAN_DRAGON,
        STOPPED
    }

    private STATUS curStatus = STATUS.INIT;
    private float timer;
    private void Start()
    {
        param = GetComponent<DragonData>();
        param.DataModified();

        //the wallFlashFxId should be same as specified integer of the wall

        warningFx = GameObject.Find("DragonWallFlash_" + param.wallFlashFxId);
        if (warningFx)
        {
            warningFx.SetActive(false);
        }
    }

    /// <summary>
    /// INIT and SPWAN_DRAGON each take one frame, so with coolDownTime 3 the first dragon appears
    /// about 5 s plus two frames after start, and later ones about every 5 s plus one frame.
    /// </summary>
    private void Update()
    {
        if(curStatus == STATUS.INIT)
        {
            curStatus = STATUS.COOLDOWN;
            timer = param.coolDownTime;
        }
        else if(curStatus == STATUS.COOLDOWN)
        {
            timer -= Time.deltaTime;
            if(timer <= 0.0f)
            {
                curStatus = STATUS.FLASH_WARNING;

                if (warningFx)
                {
                    warningFx.SetActive(true);
                }

                timer = warningTimer;
            }
        }
        else if(curStatus == STATUS.FLASH_WARNING)
        {
            timer -= Time.deltaTime;
            if(timer <= 0.0f)
            {
                if (warningFx)
                {
                    warningFx.SetActive(false);
                }

                curStatus = STATUS.SPWAN_DRAGON;
            }
        }
        else if(curStatus == STATUS.SPWAN_DRAGON)
        {
            SpwanDragon();
            
            curStatus = STATUS.COOLDOWN;
            timer = param.coolDownTime;
        }
    }

    private void SpwanDragon()
    {
        GameObject go = Instantiate(dragonPrefab);
        DragonControl dc = go.GetComponent<DragonControl>();

        Vector3 dragonMovingDirection = Vector3.back;
        // Cases 0 to 3 give -z, -x, +z and +x; any other value keeps the Vector3.back default.
        switch (param.movingDirection)
        {
            case 0:
                dragonMovingDirection = Vector3.back;
                break;
            case 1:
                dragonMovingDirection = Vector3.left;
                break;
            case 2:
                dragonMovingDirection = Vector3.forward;
                break;
            case 3:
                dragonMovingDirection = Vector3.right;
                break;
        }

        dc.SetParam(dragonMovingDirection, param.movingSpeed);
        
        // This runs after SetParam, so the dragon is already turned when it is placed 0.3 above
        // the house.
        Vector3 startPos = transform.position;
        startPos.y += 0.3f;

        go.transform.position = startPos;
    }
}
