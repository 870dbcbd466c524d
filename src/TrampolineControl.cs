/*
 * When an object carrying TrampolineHelper enters the trigger, this plays the bounce animation and
 * snaps the object onto this trampoline. It then asks TrampolineMgr for the next destination in
 * the group. If there is none, the object rushes out sideways and its moving effect is hidden
 * after 1.5 s. Otherwise the effect is attached or shown, and the move is started.
 */
using UnityEngine;

public class TrampolineControl : MonoBehaviour
{
    [SerializeField]
    GameObject movingFXPrefab;

    TrampolineData data;

    bool coolDown = false;

    GameObject movingFXGo;

    // Start is called before the first frame update
    void Start()
    {
        data = GetComponent<TrampolineData>();
    }

    void PlayAnim()
    {
        Animator animComponent = transform.GetComponent<Animator>();
        animComponent.Play("Take 001", 0, 0);
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if(coolDown){
            return;
        }

        TrampolineHelper th = other.GetComponent<TrampolineHelper>();
        if (th == null)
        {
            return;
        }

        PlayAnim();

        // The object is snapped to this trampoline before the move is computed, so the next move
        // starts from a known point.
        other.transform.position = data.originalPos;

        th.lastItemId = th.curItemId;

        Vector3 destPos;
        int nextItemId = -1;
        // The manager receives the group, the item the object last bounced from, and this item.
        if (!TrampolineMgr.GetInstance().GetNextMoveDestination(data.groupId, th.lastItemId, data.itemId, out destPos, out nextItemId))
        {
            th.RushToTheEnd();

            Transform moveFXTr = other.transform.Find("TrampolineMovingFX");
            if (moveFXTr != null)
            {
                movingFXGo = moveFXTr.gameObject;
                // The reference is kept in movingFXGo so the delayed HideMovingFX call can reach
                // it.
                Invoke("HideMovingFX", 1.5f);
            }


            return;
        }

        //the parent may rotate, so Quaternion may change, add moving FX

        Transform _movingFX = other.transform.Find("TrampolineMovingFX");

        if (_movingFX == null)
        {
            GameObject movingFX = GameObject.Instantiate(movingFXPrefab);
            movingFX.name = "TrampolineMovingFX";
            movingFX.transform.SetParent(other.transform);
            movingFX.transform.localPosition = new Vector3(0, 0.25f, 0);
        }else
        {
            _movingFX.gameObject.SetActive(true);
        }

        

        th.MoveToNextOne(data.groupId, data.itemId, data.originalPos, destPos, data.speed);

        // Further triggers are ignored for 0.4 s, so the same bounce cannot start twice.
        coolDown = true;

        Invoke("ResetCoolDown", 0.4f);
    }

    void HideMovingFX(){
        if (movingFXGo)
        {
            movingFXGo.SetActive(false);
        }
    }

    void ResetCoolDown()
    {
        coolDown = false;
    }
}
