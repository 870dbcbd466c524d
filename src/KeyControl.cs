/*
 * Animates a picked-up key: it grows and rises in place, then spins and flies to the keys panel on
 * screen while shrinking, and finally reports the key to LevelControl and destroys itself.
 */
using DG.Tweening;
using UnityEngine;
public class KeyControl : MonoBehaviour
{
    private Vector3 target0 = Vector3.zero;
    private Vector3 target1 = Vector3.zero;
    void Start()
    {
        // The panel's screen position is given z = 5, so ScreenToWorldPoint places the target five
        // units in front of the camera.
        target1 = Camera.main.ScreenToWorldPoint(GameObject.Find("fake_KeysPanel").transform.position + new Vector3(0, 0, 5));
        target0 = new Vector3(transform.position.x, transform.position.y + 8, transform.position.z);
        transform.DOScale(new Vector3(5, 5, 5), 1f);
        transform.DOMove(target0, 1f);
        // Phase1 starts 0.2 s after the first one-second tweens finish.
        Invoke("Phase1", 1.2f);
    }
    private void Phase1()
    {
        transform.DORotate(new Vector3(0, 0, 360), 0.8f, RotateMode.Fast);
        transform.DOMove(target1, 1.2f);
        transform.DOScale(new Vector3(1, 1, 1), 1.2f);
        Invoke("DestroyMyself", 1.2f);
    }
    private void DestroyMyself()
    {
        LevelControl.instance.GotKey();
        Destroy(transform.gameObject);
    }
}
