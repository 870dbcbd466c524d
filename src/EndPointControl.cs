using UnityEngine;

public class EndPointControl : MonoBehaviour {

    private bool isTouched = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag.Equals(Defines.TAG_PLAYER))
        {
            //check the status of current game
            if (isTouched)
            {
                return;
            }
            isTouched = true;
            //tell the player that she has touched the end point
            //which means she has completed this stage
            PlayerControl playerControl = other.transform.GetComponent<PlayerControl>();
            if (playerControl)
            {
                playerControl.TouchEndPoint(other.gameObject);
            }

        }

    }
}
