/*
 * Breaks the block once, on the first player hit: it plays the child particle effects, frees and
 * scatters the child pieces, plays a sound and removes the whole block after data.partsDuration
 * seconds. Blocks tagged as explosion blocks also report an opened box to the in-game UI and spawn
 * coins, while other blocks only vibrate the device. Collisions are ignored entirely in
 * autoCreateRoadDotMode.
 */
using UnityEngine;

public class ExplosionBlockControl : MonoBehaviour
{
    public ExplosionBlockData data;
    public GameObject coinPrefab;

    // Private members
    private ParticleSystem[] psList;
    /// <summary>
    /// Set from the tag in Start, this chooses between the coin path and the vibration path.
    /// </summary>
    private bool gotProduct = true;
    private int coinsCnt;
    private bool isDestroyed;

    // Use this for initialization
    void Start()
    {
        Transform explosionT = this.transform.Find("explosion");
        if (explosionT)
        {
            psList = explosionT.GetComponentsInChildren<ParticleSystem>();
        }

        gotProduct = this.gameObject.CompareTag(Defines.TAG_EXPLOSION_BLOCK);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (Data_Game.instance.autoCreateRoadDotMode)
        {
            return;
        }

        if (collision.transform.tag == Defines.TAG_PLAYER && !isDestroyed)
        {
            // isDestroyed makes later hits do nothing, so the effects and coins happen only once.
            isDestroyed = true;
            // 接触并播放特效
            if (psList != null)
            {
                foreach (ParticleSystem ps in psList)
                {
                    ps.Play();
                }
            }

            // 如果里面有拼图则掉落金币
            if(gotProduct)
            {
                coinsCnt = CalcCoinCount();
                UI_InGamePage.instance.UpdatePowerProgress(PowerXControl.PROGRESS_TYPE.OPEN_BOX);
            }

            // 开启所有脓皮
            EnableAllRigidbodies();
            GetComponent<Rigidbody>().AddExplosionForce(data.explosionForce, this.transform.position, 0);

            AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.HIT_ROCK);

            // 等一会后销毁分裂的碎片
            Invoke("DestoryExplosionParts", data.partsDuration);

            // 金币开始飞
            if (gotProduct)
            {
                DoCoinsFlyingAnim();
            }
            else
            {
                CommonHelper.VibrateDevice();
            }
        }
    }

    private int CalcCoinCount()
    {
        // Level is zero-based, so level 0 asks for the coin count of level 1.
        int lv = Data_Game.instance.Level + 1;      // level从0开始，计算从1开始
        return Data_Game.instance.GetBoxGeneratedCoinNum(lv);
    }

    private void EnableAllRigidbodies(bool enable = true)
    {
        for (int index = 0; index < this.transform.childCount; index++)
        {
            Rigidbody rb = this.transform.GetChild(index).GetComponent<Rigidbody>();
            if (rb)
            {
                // The complement of FreezeAll leaves none of the position or rotation freeze flags
                // set, so the freed pieces can move and spin.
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
                // Destroy is deferred to the end of the frame, so the children stay in place and
                // the index loop visits each one.
                Destroy(t.gameObject);
            }
        }

        // 调用该函数时，崩碎效果已经看不到了，把容器也删掉
        Destroy(this.transform.gameObject);
    }

    private void DoCoinsFlyingAnim()
    {
        if (coinsCnt <= 0)
        {
            return;
        }

        // 生成3个最大金币数量预设
        int maxCoinsCount = 3;
        int addMoreCoins = 0;
        // 如果还有多余的金币
        if (coinsCnt > maxCoinsCount)
        {
            addMoreCoins = coinsCnt - maxCoinsCount;
        }

        int coinCnt = 0;
        // Three coin objects are spawned whenever coinsCnt is positive. If coinsCnt is below
        // three, the extra objects give no coins; any amount above three is added directly. For
        // example, 2 coins marks the third object no-add, and 5 coins spawns three objects and
        // adds 2 at once.
        for (int index = 0; index < maxCoinsCount; index++)
        {
            GameObject coin = Instantiate(coinPrefab);
            CoinControl cc = coin.GetComponent<CoinControl>();
            cc.EnableDropIntoFloorEffect();

            coinCnt++;
            // 关闭已生成金币的加分效果，统一加分
            if (coinCnt > coinsCnt)
            {
                cc.SetNoAddCoin();
            }

            // Each coin lands within half a unit of the block's centre on every axis.
            float randomX = UnityEngine.Random.Range(-0.5f, 0.5f);
            float randomZ = UnityEngine.Random.Range(-0.5f, 0.5f);
            float randomY = UnityEngine.Random.Range(-0.5f, 0.5f);
            coin.transform.position = new Vector3(transform.position.x + randomX, transform.position.y + randomY, transform.position.z + randomZ);
        }

        // 加分膨胀的
        if (addMoreCoins > 0)
        {
            LevelControl.instance.AddCoins(addMoreCoins);    // 加分
        }
    }
}
