/*
 * Holds a player's trampoline travel state: group and item ids, an in-transit flag, and two
 * sideways exit directions. MoveToNextOne stops normal movement through a SendMessage call and
 * places the player at the source, keeping its own height. It then starts PlayerControl.MoveTo.
 * Update clears the flag once the player is within 0.001 units of the destination.
 */
using UnityEngine;

public class TrampolineHelper : MonoBehaviour
{
    public int curGroupId = -1;
    public int lastItemId = -1;
    public int curItemId = -1;

    public bool isInTrampolineMoving;

    Vector3 destPos;
    Vector3 curMovingDirection;

    Vector3 rushOutDir1;
    Vector3 rushOutDir2;

    PlayerControl pc;
    // Start is called before the first frame update
    void Start()
    {
        pc = transform.GetComponent<PlayerControl>();
    }
    
    public void MoveToNextOne(int curGroupId, int curItemId, Vector3 srcPos, Vector3 destPos, float moveSpeed)
    {
        this.lastItemId = this.curItemId;
        this.curItemId = curItemId;
        this.curGroupId = curGroupId;


        transform.gameObject.SendMessage("StopMoving");

        transform.position = new Vector3(srcPos.x, transform.position.y, srcPos.z);
        this.destPos = destPos;

        isInTrampolineMoving = true;

       
        
        curMovingDirection = (destPos - srcPos).normalized;

        // The two exits are the travel direction turned 90 degrees each way around the y axis;
        // moving along +z gives +x and -x.
        rushOutDir1 = Quaternion.Euler(0, 90, 0) * curMovingDirection;
        rushOutDir2 = Quaternion.Euler(0, -90, 0) * curMovingDirection;

        pc.MoveTo(this.destPos, moveSpeed);
    }

    // Update is called once per frame
    void Update()
    {
        if(isInTrampolineMoving){
            
            if(Vector3.Distance(transform.position, destPos) <= 0.001f){
                isInTrampolineMoving = false;
            }
        }
    }

    public void RushToTheEnd()
    {
        // Uses the directions stored by the last MoveToNextOne; before any move they are zero
        // vectors.
        pc.MoveTowards(rushOutDir1, rushOutDir2);

        lastItemId = -1;

        ResetData();
    }

    public void ResetData()
    {
        curGroupId = -1;
        lastItemId = -1;
        curItemId = -1;
    }
}
