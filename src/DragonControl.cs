/*
 * Moves a spawned dragon in a straight line through world space at a set speed and destroys it ten
 * seconds after Start. Touching a living player kills that player, and touching an object on the
 * Wall layer plays a short effect above it without stopping the dragon.
 */
using UnityEngine;

public class DragonControl : MonoBehaviour {
    private Vector3 movingDirection; //a unit direction vector here
    private float movingSpeed;
    [SerializeField]
    private GameObject touchWallFxPrefab;

    private Transform myTransform;

    private void Start()
    {
        myTransform = transform;
        Invoke("DestroyMyself", 10.0f);
    }

    /// <summary>
    /// Called right after Instantiate and before Start, which is why it rotates through transform:
    /// the cached myTransform is still null then. The turn is relative, so back gets no turn and a
    /// direction off the four axes moves without turning.
    /// </summary>
    public void SetParam(Vector3 direction, float speed)
    {
        movingDirection = direction;
        movingSpeed = speed;

        if(direction == Vector3.back)
        {
            transform.Rotate(0.0f, 0.0f, 0.0f);
        }
        else if(direction == Vector3.forward)
        {
            transform.Rotate(0.0f, 180.0f, 0.0f);
        }
        else if(direction == Vector3.left)
        {
            transform.Rotate(0.0f, 90.0f, 0.0f);
        }
        else if(direction == Vector3.right)
        {
            transform.Rotate(0.0f, 270.0f, 0.0f);
        }

    }

    private void Update()
    {
        myTransform.Translate(movingDirection*movingSpeed*Time.deltaTime, Space.World);
    }

    private void DestroyMyself()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(Defines.TAG_PLAYER))
        {
            PlayerControl player = other.gameObject.GetComponent<PlayerControl>();
            
            if (player.IsDead())
            {
                return;
            }
            else
            {
                player.KilledBy(gameObject);
            }

        }else if(other.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            // The effect is placed at the wall's own position rather than the contact point,
            // raised 0.2, and destroyed after 1.2 s.
            Vector3 pos = other.transform.position;
            PlayTouchWallFx(pos);
        }
    }

    private void PlayTouchWallFx(Vector3 pos)
    {
        GameObject go = Instantiate(touchWallFxPrefab);

        go.transform.position = new Vector3(pos.x, pos.y + 0.2f, pos.z);
        Destroy(go, 1.2f);
    }

    
}
