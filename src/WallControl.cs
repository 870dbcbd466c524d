/*
 * Logs when a collider tagged "PlayerSmallCollider" touches this object, and whether that collider
 * is a BoxCollider or a CapsuleCollider.
 */
using UnityEngine;

public class WallControl : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.CompareTag("PlayerSmallCollider"))
        {
            // The type logged here is that of the Collision object, not the collider.
            Debug.Log("WallControl::OnCollisionEnter: PlayerSmallCollider, type = " + collision.GetType());
            if (collision.collider.GetType() == typeof(BoxCollider))
                Debug.Log(" -- BoxCollider");
            if (collision.collider.GetType() == typeof(CapsuleCollider))
                Debug.Log(" -- CapsuleCollider");
        }
    }
}
