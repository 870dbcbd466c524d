/*
 * Spinning coin pickup. When the player hits it, it plays a hit sound, releases its explosion
 * particles, scatters coin objects around itself and then destroys itself.
 */
using UnityEngine;

public class BigCoinControl : MonoBehaviour {

    [SerializeField]
    private GameObject coinPrefab;
    private int coinsCnt = 1;

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag(Defines.TAG_PLAYER)) {
            AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.HIT_ROCK);
            PlayFX();
            DoCoinsFlyingAnim();
        }
    }

    /// <summary>
    /// Particles are unparented before playing so they keep running after this object is destroyed.
    /// </summary>
    void PlayFX() {
        Transform ex = transform.Find("explosion");
        if (ex == null) {
            return;
        }
        var ps = ex.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in ps) {
            p.transform.SetParent(null);

            p.Play();
        }
    }

    void DoCoinsFlyingAnim()
    {
        // Returning here also skips the Destroy at the end, so the object stays in the scene.
        if(coinsCnt <= 0) {
            return;
        }

        // Above ten coins, only three are spawned and the rest are added directly. For example,
        // with 25 coins, three spawn and 22 are added through LevelControl.
        int maxShowCoins = coinsCnt;
        int addExtraCoins = 0;
        if (maxShowCoins > 10) {
            maxShowCoins = 3;
            addExtraCoins = coinsCnt - maxShowCoins;
        }
        for (int i = 0; i < maxShowCoins; ++i) {
            GameObject coin = Instantiate(coinPrefab);
            float rangeX = Random.Range(-2f, 2f);
            float rangeZ = Random.Range(-2f, 2f);
            coin.transform.position = new Vector3(transform.position.x + rangeX, 1.5f, transform.position.z + rangeZ);
        }
        if (addExtraCoins > 0) {
            LevelControl.instance.AddCoins(addExtraCoins);
        }

        Destroy(transform.gameObject);
    }

    void Update() {
        transform.Rotate(0, Time.deltaTime * 90f * 2, 0);
    }
}
