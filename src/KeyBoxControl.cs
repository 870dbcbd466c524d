/*
 * Breaks open on the first player collision. It spawns a key at its own position, frees and
 * scatters its child pieces with a fixed explosion force of 800, plays a sound, and removes itself
 * and its pieces 1.5 seconds later.
 */
using UnityEngine;

public class KeyBoxControl : MonoBehaviour
{
    // 砸开后生成一个钥匙出来
    [SerializeField]
    private GameObject keyPrefab;
    private bool isDestroyed;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == Defines.TAG_PLAYER && !isDestroyed)
        {
            // isDestroyed ensures that only one key is spawned.
            isDestroyed = true;
            // 生成一个Key出来
            SpawnKey();
            // 开启所有脓皮
            EnableAllRigidbodies();
            float enforce = 800;        // 按箱子出来时，给的力会大一些
            GetComponent<Rigidbody>().AddExplosionForce(enforce, this.transform.position, 0);

            AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.HIT_OUT_KEY);

            float DEFAULT_DURATION = 1.5f;
            // 等一会后销毁分裂的碎片
            Invoke("DestoryExplosionParts", DEFAULT_DURATION);
        }
    }

    private void SpawnKey()
    {
        GameObject key = Instantiate(keyPrefab);
        key.transform.position = this.transform.position;
    }

    private void EnableAllRigidbodies(bool enable = true)
    {
        for (int index = 0; index < this.transform.childCount; index++)
        {
            Rigidbody rb = this.transform.GetChild(index).GetComponent<Rigidbody>();
            if (rb)
            {
                // The complement of FreezeAll leaves none of the position or rotation freeze flags
                // set.
                rb.constraints = ~RigidbodyConstraints.FreezeAll;
                rb.detectCollisions = enable;
                rb.useGravity = enable;
                rb.isKinematic = !enable;
                rb.gameObject.SetActive(enable);
            }
        }
    }

    private void DestoryExplosionParts()
    {
        for (int index = 0; index < this.transform.childCount; index++)
        {
            Transform t = this.transform.GetChild(index);
            if (t)
            {
                // Destroy is deferred to the end of the frame, so the loop still visits every
                // child by index.
                Destroy(t.gameObject);
            }
        }

        // 调用该函数时，崩碎效果已经看不到了，把容器也删掉
        Destroy(this.transform.gameObject);
    }
}
