/*
 * Animates a spawned coin toward the on-screen coin icon and credits it on arrival. Start finds
 * the icon object by name; if it is missing, the coin is credited and destroyed at once. Otherwise
 * one DOTween sequence runs either a rise-and-fly path or, if EnableDropIntoFloorEffect was called
 * before Start, a pop, a bounce on the floor and a flight to the icon. Calling SetNoAddCoin at any
 * point before completion stops the credit.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class CoinControl : MonoBehaviour
{
    private Vector3 target0 = Vector3.zero;

    private Vector3 target1 = Vector3.zero;

    private Vector3 target2 = Vector3.zero;

    private bool moving = false;

    private bool addCoin = true;

    private Sequence sequence;

    private void DoDropIntoFloorAndFlying(GameObject coinIconGO)
    {
        float offsetX = Random.Range(-1f, 1f);
        float offsetZ = Random.Range(-1f, 1f);
        float extY = Random.Range(-0.5f, 0.5f);
        // Pops to a height of 13 ±0.5, within ±1 of the current x and z.
        target0 = new Vector3(transform.position.x + offsetX, 13f + extY, transform.position.z + offsetZ);

        float timeLenth = Random.Range(0.35f, 0.4f);
        Tweener mover1 = transform.DOMove(target0, timeLenth);
        sequence.Append(mover1);
        sequence.AppendInterval(0f);

        offsetX = Random.Range(-3f, 3f);
        offsetZ = Random.Range(-3f, 3f);
        extY = Random.Range(-0.5f, 0.5f);
        // transform.position is still the spawn point here because no tween has run yet, so both
        // targets are offsets from where the coin started.
        target1 = new Vector3(transform.position.x + offsetX, 0.5f + extY, transform.position.z + offsetZ);

        float timeLenth2 = Random.Range(1f, 1.2f);
        Tweener mover2 = transform.DOMove(target1, timeLenth2);
        mover2.SetEase(Ease.OutBounce);
        sequence.Append(mover2);
        sequence.AppendInterval(0.2f);
        
        float timeLenth3 = Random.Range(0.2f, 0.5f);
        // The icon's transform position is passed in as screen coordinates, and ScreenToWorldPoint
        // uses its z as the distance from the camera.
        target2 = Camera.main.ScreenToWorldPoint(coinIconGO.transform.position+new Vector3(0, 0, 0));
        Tweener mover3 = transform.DOMove(target2, timeLenth3);
        mover3.SetEase(Ease.InOutCubic);
        sequence.Append(mover3);
        // Crediting and destruction happen only when the whole sequence ends.
        sequence.OnComplete(() =>
        {
            if (addCoin)
            {
                LevelControl.instance.AddCoins(1);
            }
            Destroy(transform.gameObject);
        });
    }

    private void DoNormalFlying(GameObject coinIconGO)
    {
        target0 = new Vector3(transform.position.x, transform.position.y + 10f, transform.position.z);

        float timeLenth = Random.Range(0.1f, 0.3f);
        Tweener mover1 = transform.DOMove(target0, timeLenth);
        mover1.SetEase(Ease.InBounce);
        Tweener scaler = transform.DOScale(new Vector3(2f, 2f, 2f), timeLenth);
        // Join places a tween at the start time of the last tween added, so scaler starts at 0 and
        // scaler2 starts together with mover1; each mover is appended after those.
        sequence.Join(scaler);
        sequence.Append(mover1);

        float timeLenth3 = Random.Range(0.2f, 0.5f);
        target1 = Camera.main.ScreenToWorldPoint(coinIconGO.transform.position + new Vector3(0, 0, 0));
        Tweener mover3 = transform.DOMove(target1, timeLenth3);
        mover3.SetEase(Ease.InOutCubic);
        Tweener scaler2 = transform.DOScale(new Vector3(1f, 1f, 1f), timeLenth3);
        sequence.Join(scaler2);
        sequence.Append(mover3);
        // Here the callback is attached to mover3, the final movement, rather than to the
        // sequence.
        mover3.OnComplete(() =>
        {
            if (addCoin)
            {
                LevelControl.instance.AddCoins(1);
            }
            Destroy(transform.gameObject);
        });
    }

    /// <summary>
    /// Must be set before Start runs, because Start chooses the path only once.
    /// </summary>
    private bool enableDropIntoFloorEffect = false;

    void Start ()
    {
        GameObject coinIconGO = GameObject.Find("fake_CoinIcon");
        if (coinIconGO == null)
        {
            if (addCoin)
            {
                LevelControl.instance.AddCoins(1);
            }
            Destroy(transform.gameObject);
            return;
        }

        sequence = DOTween.Sequence();


        if (enableDropIntoFloorEffect)
        {
            DoDropIntoFloorAndFlying(coinIconGO);
        }
        else
        {
            DoNormalFlying(coinIconGO);
        }
    }

    public void EnableDropIntoFloorEffect(){
        enableDropIntoFloorEffect = true;
    }

    public void SetNoAddCoin(){
        addCoin = false;
    }
}
