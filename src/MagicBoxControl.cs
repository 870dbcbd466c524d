/*
 * Alternates between a passable phantom, shown by an effect with a trigger collider, and a solid
 * box. A player entering the phantom schedules the box to turn solid after delayTime, and it turns
 * back into a phantom duration seconds later.
 */
using UnityEngine;

public class MagicBoxControl : MonoBehaviour
{
    [SerializeField]
    private GameObject unrealFX;
    [SerializeField]
    private GameObject realBox;

    private MagicBoxData param;
    private BoxCollider myBoxCollider;

    // Start is called before the first frame update
    void Start()
    {
        myBoxCollider = this.transform.GetComponent<BoxCollider>();
        param = this.GetComponent<MagicBoxData>();
        param.DataModified();

        myBoxCollider.isTrigger = true;
        unrealFX.SetActive(true);
        realBox.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals(Defines.TAG_PLAYER))
        {
            // 持续一段时间就变回真实状态
            if (!IsInvoking("TurnIntoRealBox"))
                Invoke("TurnIntoRealBox", param.delayTime);
        }
    }

    private void TurnIntoRealBox()
    {
        unrealFX.SetActive(false);
        realBox.SetActive(true);
        myBoxCollider.isTrigger = false;

        // 持续一段时间就变回不可见状态
        Invoke("TurnIntoUnrealBox", param.duration);
    }

    private void TurnIntoUnrealBox()
    {
        unrealFX.SetActive(true);
        realBox.SetActive(false);
        myBoxCollider.isTrigger = true;
    }
}
