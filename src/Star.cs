/*
 * Sets the object's world y to 1 while keeping its x and z.
 */
using UnityEngine;

public class Star : MonoBehaviour
{

    public void ResetY()
    {
        Vector3 pos = new Vector3(transform.position.x, 1, transform.position.z);

        transform.position = pos;
    }

    

}
