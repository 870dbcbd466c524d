/*
 * Moves a bullet every frame along a fixed world axis chosen by fireDirection and reacts to
 * trigger contacts. A player contact may kill the player, a cannon tower is ignored, and anything
 * else spawns a short-lived effect and removes the bullet.
 */
using UnityEngine;

public class CannonBulletControl : MonoBehaviour
{
    public enum DIRECTION { DOWN, LEFT, UP, RIGHT }
    public int fireDirection;

    public float speed;

    [SerializeField]
    private GameObject touchWallFxPrefab;

    private Transform myTransform;

    private void Start()
    {
        // Start runs before the first Update, so the cached transform is ready when movement
        // begins.
        myTransform = transform;
    }

    private void Update()
    {
        // This stays zero for any fireDirection outside 0–3, so such a bullet never moves.
        Vector3 direction = Vector3.zero;
        switch (fireDirection)
        {
            case (int)DIRECTION.DOWN:
                direction = Vector3.back;
                break;
            case (int)DIRECTION.LEFT:
                direction = Vector3.left;
                break;
            case (int)DIRECTION.UP:
                direction = Vector3.forward;
                break;
            case (int)DIRECTION.RIGHT:
                direction = Vector3.right;
                break;
        }
        // Space.World keeps the travel axis independent of the bullet's own rotation.
        myTransform.Translate(direction * speed * Time.deltaTime, Space.World);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals(Defines.TAG_PLAYER))
        {
            // The bullet is never destroyed on player contact, so it keeps flying after a kill or
            // a harmless touch.
            if (!Data_Game.instance.autoCreateRoadDotMode)
            {
                PlayerControl pc = other.transform.GetComponent<PlayerControl>();
                if (!pc.IsDead() && !pc.IsInvincible())
                {
                    pc.KilledBy(gameObject);
                }
            }
        }
        else if (!other.gameObject.CompareTag("CannonTower"))
        {
            // The effect appears at the position of the object that was hit, not at the bullet's
            // position.
            PlayTouchWallFx(other.transform.position);
            Destroy(gameObject);
        }
    }

    private void PlayTouchWallFx(Vector3 pos)
    {
        var wallFx = Instantiate(touchWallFxPrefab);
        wallFx.transform.position = pos;
        // The effect removes itself 1.2 seconds after it spawns, even though the bullet is
        // destroyed straight away.
        Destroy(wallFx, 1.2f);
    }
}
