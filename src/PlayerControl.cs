/*
 * Drives a grid-style sliding player. A one-finger swipe picks one of four axis directions, two
 * parallel raycasts find the first obstacle that way, and the player slides at constant speed to a
 * cell worked out from that obstacle's floored position and tag. FixedUpdate ties it together: it
 * reads input only while idle, advances an active slide, and otherwise tries to start one from
 * currentVector. Stopping, teleporting, enemy contact and reaching the end point all share the
 * fields moving, movingVector, movingTargetPos and currentVector, and they notify subscribers
 * through SendMessage and two C# events. StartGame must be called before any input is processed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerControl : MonoBehaviour {

    /// <summary>
    /// Set in Start, so it holds whichever instance started last and is null until then.
    /// </summary>
    public static PlayerControl instance;

    [SerializeField]
    private GameObject diePrefab;

    /// <summary>
    /// Current slide speed. It is reset to speedNormal when a swipe starts a slide, but MoveTo can
    /// replace it with a value from the caller.
    /// </summary>
    private float speed;
    private float speedNormal;
    private bool moving = false;
    /// <summary>
    /// Direction of the slide in progress. It stays set after stopping, which lets DoTeleport
    /// continue in the same direction and keeps SetPlayerRotation facing it.
    /// </summary>
    private Vector3 movingVector;
    private float xMoveDistance;
    private float yMoveDistance;
    /// <summary>
    /// Time of the last stop; FixedUpdate ignores everything for 0.1 s after it.
    /// </summary>
    private float lastMoveCompletedTimeStamp;
    /// <summary>
    /// World position the slide ends at; HandleMoving steps toward it and StopMoving2 snaps onto
    /// it.
    /// </summary>
    private Vector3 movingTargetPos;
    private bool curBreathScaleUp;
    private Vector3 originalScale;
    [HideInInspector]
    public GameObject playerCharacter;
    private Rigidbody thisRigidbodyCom;

    /// <summary>
    /// Direction requested by input, MoveTowards or DoTeleport. It is set back to zero once a slide
    /// starts or is rejected.
    /// </summary>
    Vector3 currentVector = Vector3.zero;
    Vector3 lastPlayerPos = Vector3.zero;
    Vector3 currentVelocity = Vector3.zero;

    private List<ParticleSystem> movingPS = new List<ParticleSystem>();
    private List<ParticleSystem> touchingWallPS = new List<ParticleSystem>();
    private List<ParticleSystem> touchingTrapPS = new List<ParticleSystem>();
    private List<ParticleSystem> completedLevelPS = new List<ParticleSystem>();
    private List<ParticleSystem> completedLevelPS2 = new List<ParticleSystem>();
    private List<ParticleSystem> invinciblePS = new List<ParticleSystem>();

    private static float BREATHE_RATE = 0.4f;
    private float breathTimer = BREATHE_RATE;
    private float offsetTime = 0.1f;
    private float SlidingDistance = 110;

    public bool gameStarted = false;

    /// <summary>
    /// Reads the speed from game data and requires a child named player that has an Animator.
    /// PlayMovingFX(false) relies on playerAnimator having just been assigned, and it runs before
    /// the moving particle list is filled.
    /// </summary>
    void Start() {
        instance = this;
        speedNormal = Data_Game.instance.playerMoveSpeed;
        speed = speedNormal;
        playerCharacter = transform.Find("player").gameObject;
        playerAnimator = playerCharacter.GetComponent<Animator>();

        PlayMovingFX(false);
        thisRigidbodyCom = GetComponent<Rigidbody>();

        // Each child particle system goes into at most one list, chosen by the first tag match in
        // this chain; systems with any other tag are ignored.
        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pss) {
            if (ps.gameObject.tag == Defines.TAG_FX_MOVING) {
                movingPS.Add(ps);
            } else if (ps.gameObject.tag == Defines.TAG_FX_TOUCH_WALL) {
                touchingWallPS.Add(ps);
            } else if (ps.gameObject.tag == Defines.TAG_FX_TOUCH_TRAP) {
                touchingTrapPS.Add(ps);
            } else if (ps.gameObject.tag == Defines.TAG_FX_COMPLETED_LEVEL) {
                completedLevelPS.Add(ps);
            } else if (ps.gameObject.tag == Defines.TAG_FX_COMPLETED_LEVEL2) {
                completedLevelPS2.Add(ps);
            } else if (ps.gameObject.CompareTag(Defines.TAG_FX_INVINCIBLE)) {
                invinciblePS.Add(ps);
            }
        }

        currentVector = Vector3.zero;
        lastPlayerPos = transform.position;

        originalScale = playerCharacter.transform.localScale;
    }

    Vector2 _VecDeltaArea = Vector2.zero;
    List<GameObject> movingMsgSubscriptionList = new List<GameObject>();
    List<GameObject> startAndStopMovingEventSubscriptionList = new List<GameObject>();
    /// <summary>
    /// Only a single-finger drag counts. Its per-frame delta is mapped to a direction with y
    /// negated, and only the four axis directions are accepted. The Rigidbody is then constrained
    /// so that only position along the swipe axis stays free.
    /// </summary>
    void HandleUserInput() {
        if (Input.touchCount <= 0)
            return;

        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                _VecDeltaArea = Vector2.zero;
            }
        }

        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                currentVector = CommonHelper.GetSlideDirection(Input.GetTouch(0).deltaPosition.x, -Input.GetTouch(0).deltaPosition.y);
                if (currentVector == Vector3.left || currentVector == Vector3.right) {
                    // The second assignment replaces the first: ~FreezePositionX sets every flag
                    // except X position, which freezes rotation and the other two axes.
                    thisRigidbodyCom.constraints = RigidbodyConstraints.FreezeAll;
                    thisRigidbodyCom.constraints = ~RigidbodyConstraints.FreezePositionX;
                    HandleMoving();
                } else if (currentVector == Vector3.forward || currentVector == Vector3.back) {
                    thisRigidbodyCom.constraints = RigidbodyConstraints.FreezeAll;
                    thisRigidbodyCom.constraints = ~RigidbodyConstraints.FreezePositionZ;
                    HandleMoving();
                }
            }
        }
    }

    Animator playerAnimator = null;
    /// <summary>
    /// Switches the animator between the run and stand_0 states and starts or stops every moving
    /// particle system to match.
    /// </summary>
    private void PlayMovingFX(bool play = true) {
        if (play) {
            playerAnimator.speed = 1;
            playerAnimator.Play("run");
        } else {
            playerAnimator.Play("stand_0");
        }

        foreach (ParticleSystem ps in movingPS) {
            if (play)
                ps.Play();
            else
                ps.Stop();
        }
    }

    /// <summary>
    /// The 0.01 tolerance absorbs float error, so the slide can be judged finished.
    /// </summary>
    bool IsMovingArrivalTargetPos() {
        if (Vector3.Distance(transform.position, movingTargetPos) <= 0.01f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Advances one fixed step toward movingTargetPos; for example, speed 10 and deltaTime 0.02
    /// move 0.2 units, and MoveTowards does not overshoot. Returns true whenever a slide was active
    /// at entry, even if this step finished it, so FixedUpdate does not start a new slide in the
    /// same tick.
    /// </summary>
    bool HandleMoving() {
        if (!moving)
            return false;

        float step = speed * Time.deltaTime; // calculate distance to move
        transform.position = Vector3.MoveTowards(transform.position, movingTargetPos, step);
        PlayMovingFX(true);

        if (IsMovingArrivalTargetPos()) {
            StopMoving2(true);
        }

        return true;
    }

    /// <summary>
    /// Floors by magnitude toward zero, except that a fractional part within Defines.EPSILON of 0.4
    /// rounds one unit away from zero. Examples: 3.7 gives 3, -3.7 gives -3, 3.4 gives 4 and -2.4
    /// gives -3.
    /// </summary>
    float MyFloor(float val) {
        float retVal;
        float floatAbs = val;
        if (val < 0) {
            floatAbs = Mathf.Abs(val);
            retVal = Mathf.Floor(floatAbs) * (-1f);
        } else {
            retVal = Mathf.Floor(floatAbs);
        }
        int intPart = (int)(floatAbs);
        if (Mathf.Abs((floatAbs - intPart) - 0.4f) < Defines.EPSILON) {
            if (val < 0) {
                retVal -= 1;
            } else {
                retVal += 1f;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Keeps the player's coordinates except the one along the slide axis. That coordinate is
    /// placed relative to the obstacle's floored coordinate: on the cell itself for an end point,
    /// two cells short for a simple platform when moving forward or left, and one cell short
    /// otherwise. Example: moving forward into a wall at z 6.2, MyFloor gives 6, so the player
    /// stops at z 5. An unrecognised direction returns Vector3.zero.
    /// </summary>
    Vector3 FindMovingTargetPosition(GameObject targetGO, Vector3 moveVector) {
        Vector3 retPos = Vector3.zero;
        float targetPosX = MyFloor(targetGO.transform.position.x);
        float targetPosY = MyFloor(targetGO.transform.position.y);
        float targetPosZ = MyFloor(targetGO.transform.position.z);
        float curPlayerPosX = transform.position.x;
        float curPlayerPosY = transform.position.y;
        float curPlayerPosZ = transform.position.z;

        if (moveVector == Vector3.forward) {
            if (targetGO.CompareTag(Defines.TAG_ENDPOINT)) {
                retPos = new Vector3(curPlayerPosX, curPlayerPosY, targetPosZ);
            } else if (targetGO.CompareTag(Defines.TAG_SIMPLE_PLATFORM)) {
                retPos = new Vector3(curPlayerPosX, curPlayerPosY, targetPosZ - 2);
            } else {
                retPos = new Vector3(curPlayerPosX, curPlayerPosY, targetPosZ - 1);
            }
        } else if (moveVector == Vector3.back) {
            if (targetGO.CompareTag(Defines.TAG_ENDPOINT)) {
                retPos = new Vector3(curPlayerPosX, curPlayerPosY, targetPosZ);
            } else {
                retPos = new Vector3(curPlayerPosX, curPlayerPosY, targetPosZ + 1);
            }
        } else if (moveVector == Vector3.left) {
            if (targetGO.CompareTag(Defines.TAG_ENDPOINT)) {
                retPos = new Vector3(targetPosX, curPlayerPosY, curPlayerPosZ);
            } else if (targetGO.CompareTag(Defines.TAG_SIMPLE_PLATFORM)) {
                retPos = new Vector3(targetPosX + 2, curPlayerPosY, curPlayerPosZ);
            } else {
                retPos = new Vector3(targetPosX + 1, curPlayerPosY, curPlayerPosZ);
            }
        } else if (moveVector == Vector3.right) {
            if (targetGO.CompareTag(Defines.TAG_ENDPOINT)) {
                retPos = new Vector3(targetPosX, curPlayerPosY, curPlayerPosZ);
            } else {
                retPos = new Vector3(targetPosX - 1, curPlayerPosY, curPlayerPosZ);
            }
        }
        return retPos;
    }

    /// <summary>
    /// A probe with no side effects, used by MoveTowards. It casts two rays along dir up to 1000
    /// units, from points raised 0.4 above the player and shifted 0.2 diagonally to either side,
    /// and keeps the nearer hit. A hit at distance 0 counts as a miss. A non-trap obstacle within
    /// 0.5 is rejected as already adjacent, while traps are accepted at any range.
    /// </summary>
    bool TryGetMovingTarget(Vector3 dir, out GameObject target, out float distance) {
        target = null;
        distance = 0;

        float xOffset = 0.2f;
        float yOffset = -0.4f;
        float zOffset = 0.2f;
        LayerMask layerMask = 2099712;
        RaycastHit playerHit1;
        RaycastHit playerHit2;
        GameObject callbackTarget = null;

        float leftDistance = -1;
        float rightDistance = -1;
        float retDistance = 0;
        if (Physics.Raycast(transform.position - new Vector3(xOffset, yOffset, zOffset),
            dir, out playerHit1, 1000f, layerMask.value)) {
            leftDistance = playerHit1.distance;
        }
        if (Physics.Raycast(transform.position - new Vector3(-xOffset, yOffset, -zOffset),
            dir, out playerHit2, 1000f, layerMask.value)) {
            rightDistance = playerHit2.distance;
        }

        if (leftDistance <= 0 && rightDistance <= 0) {
            return false;        //No any game object is HIT!.
        }

        // When only one ray hits, its hit is used. When both hit, the strictly nearer one wins and
        // a tie goes to the second ray.
        if (leftDistance <= 0) {
            callbackTarget = playerHit2.collider.gameObject;
            retDistance = rightDistance;
        } else if (rightDistance <= 0) {
            callbackTarget = playerHit1.collider.gameObject;
            retDistance = leftDistance;
        } else if (leftDistance < rightDistance) {
            callbackTarget = playerHit1.collider.gameObject;
            retDistance = leftDistance;
        } else {
            callbackTarget = playerHit2.collider.gameObject;
            retDistance = rightDistance;
        }

        if ((callbackTarget.tag != Defines.TAG_TRAP && retDistance <= 0.5)) {
            return false;
        }

        target = callbackTarget;
        distance = retDistance;
        return true;
    }

    /// <summary>
    /// Uses the same raycast selection as TryGetMovingTarget, but on currentVector, and acts on the
    /// result. A miss or an adjacent non-trap clears currentVector and velocity and returns false.
    /// Otherwise it records the target, computes movingTargetPos, rotates the player, notifies both
    /// subscriber lists, plays the moving sound, raises the begin event and takes the first step
    /// immediately.
    /// </summary>
    bool FindTargetBeforeMoving(bool startOnTeleport = false) {
        if (currentVector == Vector3.zero)
            return false;

        float xOffset = 0.2f;
        float yOffset = -0.4f;
        float zOffset = 0.2f;
        LayerMask layerMask = 2099712;
        RaycastHit playerHit1;
        RaycastHit playerHit2;
        GameObject callbackTarget = null;

        float leftDistance = -1;
        float rightDistance = -1;
        float retDistance = 0;
        if (Physics.Raycast(transform.position - new Vector3(xOffset, yOffset, zOffset),
            currentVector, out playerHit1, 1000f, layerMask.value)) {
            leftDistance = playerHit1.distance;
        }
        if (Physics.Raycast(transform.position - new Vector3(-xOffset, yOffset, -zOffset),
            currentVector, out playerHit2, 1000f, layerMask.value)) {
            rightDistance = playerHit2.distance;
        }

        if (leftDistance <= 0 && rightDistance <= 0) {
            Debug.Log("OOPS! NO RaycastHit OR distance too near!!!!!!!");
            thisRigidbodyCom.velocity = Vector3.zero;
            currentVector = Vector3.zero;
            return false;        //No any game object is HIT!.
        }

        if (leftDistance <= 0) {
            callbackTarget = playerHit2.collider.gameObject;
            retDistance = rightDistance;
        } else if (rightDistance <= 0) {
            callbackTarget = playerHit1.collider.gameObject;
            retDistance = leftDistance;
        } else if (leftDistance < rightDistance) {
            callbackTarget = playerHit1.collider.gameObject;
            retDistance = leftDistance;
        } else {
            callbackTarget = playerHit2.collider.gameObject;
            retDistance = rightDistance;
        }

        if ((callbackTarget.tag != Defines.TAG_TRAP && retDistance <= 0.5)) {
            thisRigidbodyCom.velocity = Vector3.zero;
            currentVector = Vector3.zero;
            return false;
        }

        // Undoes any custom speed left by MoveTo.
        speed = speedNormal;

        movingTargetGO = callbackTarget;
        // Subscribers receive this ID, so they can tell which obstacle the player will stop at.
        movingTargetInstanceID = movingTargetGO.GetInstanceID();
        movingTargetName = movingTargetGO.name;
        movingTarget_ori_pos = callbackTarget.transform.position;
        movingTarget_ori_tag = callbackTarget.tag;

        movingVector = currentVector;
        moving = true;
        lastPlayerPos = transform.position;
        movingTargetPos = FindMovingTargetPosition(movingTargetGO, movingVector);
        SetPlayerRotation();

        // Cleared so FixedUpdate does not start another slide from this request once this one
        // ends.
        currentVector = Vector3.zero;

        foreach (GameObject go in movingMsgSubscriptionList) {
            FollowingDogBoxControl.PLAYER_MOVING_ITEM info = new FollowingDogBoxControl.PLAYER_MOVING_ITEM();
            info.direction = movingVector;
            info.stopMovingTargetInstanceId = movingTargetInstanceID;
            go.SendMessage("PlayerMoving", info);
        }
        foreach (GameObject go in startAndStopMovingEventSubscriptionList) {
            go.SendMessage("PlayerStartMoving", movingVector);
        }

        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.PLAYER_MOVING);

        OnPlayerBeginMove();

        HandleMoving();
        return true;
    }

    /// <summary>
    /// The order of steps matters. Input is read only while idle, an active slide takes priority,
    /// and a pending currentVector becomes a new slide only when none is running. Velocity is
    /// zeroed on the remaining path, so the Rigidbody does not drift between slides.
    /// </summary>
    void FixedUpdate() {
        if (!gameStarted)
            return;

        if (Time.time - lastMoveCompletedTimeStamp < 0.1f) {
            //Make Sure have enough time to play TouchingWallPS.
            return;
        }

        if (!moving) {
            HandleUserInput();
        }

        if (HandleMoving()) {
            return;
        }

        FindTargetBeforeMoving();

        thisRigidbodyCom.velocity = Vector3.zero;
    }

    void PlayTouchingWallFX() {
        foreach (ParticleSystem ps in touchingWallPS) {
            ps.Play();
        }
    }

    void PlayTouchingTrapFX() {
        playerAnimator.Play("dead");
    }

    void PlayInvincibleFX(bool play = true) {
        foreach (ParticleSystem ps in invinciblePS) {
            if (play)
                ps.Play();
            else
                ps.Stop();
        }
    }

    void GotTrap() {
        LevelControl.instance.GotTrap();
    }

    void PlayLevelCompletedFX() {
    }

    void PlayFireWorksSoundFX() {
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.PLAY_FIREWORKS);
    }

    /// <summary>
    /// Plays every particle system under the first object tagged as the main camera, which must
    /// exist. It then schedules three firework sounds at 0, 0.1 and 0.2 s.
    /// </summary>
    public void PlayLevelCompletedFX2() {
        GameObject cameraGo = GameObject.FindGameObjectsWithTag(Defines.TAG_MAIN_CAMERA)[0];
        ParticleSystem[] pss = cameraGo.transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pss) {
            ps.Play();
        }

        for (int i = 0; i < 3; ++i) {
            Invoke("PlayFireWorksSoundFX", i * 0.1f);
        }
    }

    /// <summary>
    /// The no-ad path and every ad result other than 0 end here; level completion is reported 0.3 s
    /// later through GotEndPoint.
    /// </summary>
    private void ContinueAfterPlayVideoAD() {
        PlayLevelCompletedFX();

        Invoke("GotEndPoint", 0.3f);
    }

    /// <summary>
    /// Snaps onto the computed end cell, stops the game so FixedUpdate goes idle, and restores
    /// scale and the idle animation. If LevelControl wants no ad, completion continues at once. If
    /// PlayFullScreenVideoAD returns false, completion also continues at once.
    /// </summary>
    public void TouchEndPoint(GameObject endPointGo) {
        isTouchEndPoint = true;

        transform.position = movingTargetPos;
        StopGame();
        transform.Translate(Vector3.zero);
        StopMoving2();

        CameraFollow.instance.SetCameraPhase(CameraFollow.CAMERA_PHASE.COMPLETED);
        playerCharacter.transform.localScale = originalScale;
        PlayMovingFX(false);
        currentVector = Vector3.zero;

        if (!LevelControl.instance.IsNeedToPlayVideoAD()) {
            ContinueAfterPlayVideoAD();
            return;
        }

        if (!VideoADHelper.instance.PlayFullScreenVideoAD((result) => { OnVideoADEvent(result); })) {
            VideoADSucceeded();
        }
    }

    /// <summary>
    /// A result of 0 does nothing here; any other value continues level completion.
    /// </summary>
    private void OnVideoADEvent(int result) {
        if (result == 1) {
            //Done
            VideoADSucceeded();
        } else if (result != 0) {
            //Failed
            VideoADSucceeded();
        }
    }

    void VideoADSucceeded() {
        ContinueAfterPlayVideoAD();
    }

    /// <summary>
    /// Faces the player along movingVector with Y rotations of 0, 90, 180 or 270 degrees; a zero
    /// vector leaves the rotation unchanged.
    /// </summary>
    void SetPlayerRotation() {
        if (movingVector == Vector3.left) {
            transform.rotation = Quaternion.Euler(0, 270, 0);
        } else if (movingVector == Vector3.right) {
            transform.rotation = Quaternion.Euler(0, 90, 0);
        } else if (movingVector == Vector3.forward) {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        } else if (movingVector == Vector3.back) {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    /// <summary>
    /// Halts the slide, freezes the Rigidbody and starts the 0.1 s stop cooldown whether or not the
    /// player is invincible. Only when not invincible does it darken the background, vibrate, stop
    /// the game and play the death animation, then report the trap to LevelControl 0.8 s later.
    /// </summary>
    void TouchEnemy(GameObject enemyObj) {
        if (!curInvincible) {
            LevelCreator.instance.TurnBackgroundToBlack();
            CommonHelper.VibrateDevice(2);
        }

        moving = false;

        playerCharacter.transform.localScale = originalScale;
        PlayMovingFX(false);
        currentVector = Vector3.zero;
        thisRigidbodyCom.constraints = RigidbodyConstraints.FreezeAll;
        lastMoveCompletedTimeStamp = Time.time;
        transform.Translate(Vector3.zero);

        if (!curInvincible) {
            StopGame();

            AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.PLAYER_DEAD);
            PlayTouchingTrapFX();
            Invoke("GotTrap", 0.8f);
        }

        OnPlayerEndMove();
    }

    void GotEndPoint() {
        LevelControl.instance.GotEndPoint();
    }

    public void StartGame() {
        gameStarted = true;

        // ResetInputAxes zeroes axes and buttons for one frame, so input held before the start
        // does not carry into play.
        Input.ResetInputAxes();
    }

    /// <summary>
    /// Clearing gameStarted makes FixedUpdate return at once until StartGame is called again.
    /// </summary>
    public void StopGame() {
        moving = false;
        gameStarted = false;
    }

    [HideInInspector]
    public int fromTeleportId = 0;
    void ResetRromTeleportId() {
        fromTeleportId = 0;
    }

    /// <summary>
    /// Tells stop subscribers the player's position before the jump and places the player at the
    /// destination's x and z, at height 0.5. It then resets the moving state and starts a new slide
    /// from there in the previous movingVector.
    /// </summary>
    public void DoTeleport(TeleportData td, Vector3 pos) {
        fromTeleportId = td.id;
        foreach (GameObject go in startAndStopMovingEventSubscriptionList) {
            go.SendMessage("PlayerStopMoving", transform.position);
        }

        Invoke("ResetRromTeleportId", 0.05f);

        transform.position = new Vector3(td.targetPos.x, 0.5f, td.targetPos.z);

        moving = false;

        PlayMovingFX(false);
        thisRigidbodyCom.constraints = RigidbodyConstraints.FreezeAll;
        playerCharacter.transform.localScale = originalScale;
        transform.Translate(Vector3.zero);
        currentVector = movingVector;

        FindTargetBeforeMoving(true);
    }

    [HideInInspector]
    public int movingTargetInstanceID = 0;
    [HideInInspector]
    public string movingTargetName;
    [HideInInspector]
    public GameObject movingTargetGO = null;
    Vector3 movingTarget_ori_pos;
    string movingTarget_ori_tag;

    /// <summary>
    /// isDead is set only when not invincible, but TouchEnemy runs in both cases, so the slide
    /// stops either way.
    /// </summary>
    public void KilledBy(GameObject go) {
        if (!IsInvincible()) {
            isDead = true;
        }
        TouchEnemy(go);
    }

    /// <summary>
    /// Returns a zero direction and ID 0 while idle, so callers can test for zero.
    /// </summary>
    public Vector3 GetCurMovingDirection(out int targetId) {
        if (!moving) {
            targetId = 0;
            return Vector3.zero;
        }
        targetId = movingTargetInstanceID;
        return movingVector;
    }

    public void SubscriptionMovingMessage(GameObject go) {
        //Do you want to receive moving message?
        movingMsgSubscriptionList.Add(go);
    }

    /// <summary>
    /// Removes the first subscriber with the same instance ID. The break is needed because changing
    /// the list during foreach would throw on the next iteration.
    /// </summary>
    public void UnsubscriptionMovingMessage(GameObject go) {
        foreach (GameObject subGO in movingMsgSubscriptionList) {
            if (subGO.GetInstanceID() == go.GetInstanceID()) {
                movingMsgSubscriptionList.Remove(subGO);
                break;
            }
        }
    }

    bool isTouchEndPoint = false;
    public bool IsReachToEndPoint() {
        return isTouchEndPoint;
    }

    public void SubscriptionStartAndStopMovingEvent(GameObject go) {
        //Do you want to receive some events?
        startAndStopMovingEventSubscriptionList.Add(go);
    }

    /// <summary>
    /// Same first-match removal as UnsubscriptionMovingMessage, with the break for the same reason.
    /// </summary>
    public void UnSubscriptionStartAndStopMovingEvent(GameObject go) {
        foreach (GameObject subGO in startAndStopMovingEventSubscriptionList) {
            if (subGO.GetInstanceID() == go.GetInstanceID()) {
                startAndStopMovingEventSubscriptionList.Remove(subGO);
                break;
            }
        }
    }

    /// <summary>
    /// Snaps to the given x and z, keeps the current height, and stops without moving to
    /// movingTargetPos or notifying stop subscribers.
    /// </summary>
    public void StopMovingAtPoint(Vector3 pos) {
        transform.position = new Vector3(pos.x, transform.position.y, pos.z);
        StopMoving2(false);
    }

    /// <summary>
    /// Common stop path. With resetPos the player snaps onto movingTargetPos, and only that case
    /// sends PlayerStopMoving to subscribers. The stop sound, vibration, wall particles, end event
    /// and the 0.1 s FixedUpdate cooldown happen in every case.
    /// </summary>
    public void StopMoving2(bool resetPos = true) {
        playerCharacter.transform.localScale = originalScale;
        if (resetPos) {
            transform.position = movingTargetPos;
        }
        SetPlayerRotation();
        moving = false;

        PlayMovingFX(false);
        CommonHelper.VibrateDevice(0);
        AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.PLAYER_STOP);

        currentVector = Vector3.zero;
        thisRigidbodyCom.constraints = RigidbodyConstraints.FreezeAll;
        lastMoveCompletedTimeStamp = Time.time;
        transform.Translate(Vector3.zero);

        if (resetPos) {
            foreach (GameObject go in startAndStopMovingEventSubscriptionList) {
                go.SendMessage("PlayerStopMoving", transform.position);
            }
        }

        PlayTouchingWallFX();
        OnPlayerEndMove();
    }

    public void StopMoving() {
        StopMoving2(false);
    }

    /// <summary>
    /// Starts a slide to any point at the given speed, without raycasting, rotating or changing
    /// movingVector. HandleMoving carries it out on later fixed updates, and the next slide started
    /// through FindTargetBeforeMoving restores the normal speed.
    /// </summary>
    public void MoveTo(Vector3 pos, float moveSpeed) {
        speed = moveSpeed;
        movingTargetPos = pos;

        moving = true;
        OnPlayerBeginMove();
    }

    public class PlayerMoveEventArgs : System.EventArgs {
        public Vector3 _curPos { get; set; }
        public Vector3 _direction { get; set; }
    }
    /// <summary>
    /// Probes both directions and slides toward the one with the farther valid target. When both
    /// are valid at equal distance, dir1 wins; when neither is valid, nothing happens.
    /// </summary>
    public void MoveTowards(Vector3 dir1, Vector3 dir2) {
        float len1;
        GameObject obj1;
        bool b1 = TryGetMovingTarget(dir1, out obj1, out len1);

        float len2;
        GameObject obj2;
        bool b2 = TryGetMovingTarget(dir2, out obj2, out len2);

        Vector3 dir = Vector3.zero;
        if (b1 && b2) {
            if (len1 >= len2) {
                dir = dir1;
            } else {
                dir = dir2;
            }
        } else if (b1) {
            dir = dir1;
        } else if (b2) {
            dir = dir2;
        }

        if (dir != Vector3.zero) {
            currentVector = dir;
            FindTargetBeforeMoving();
        }
    }

    public event System.EventHandler<PlayerMoveEventArgs> playerBeginMoveEvent;
    /// <summary>
    /// Creates no arguments when nobody listens; the direction passed is the new slide's
    /// movingVector.
    /// </summary>
    void OnPlayerBeginMove() {
        if (playerBeginMoveEvent == null)
            return;
        PlayerMoveEventArgs e = new PlayerMoveEventArgs();
        e._curPos = transform.position;
        e._direction = movingVector;
        playerBeginMoveEvent(this, e);
    }

    public event System.EventHandler<PlayerMoveEventArgs> playerEndMoveEvent;
    /// <summary>
    /// Only the position is filled in, so _direction arrives as zero.
    /// </summary>
    void OnPlayerEndMove() {
        if (playerEndMoveEvent == null)
            return;
        PlayerMoveEventArgs e = new PlayerMoveEventArgs();
        e._curPos = transform.position;
        playerEndMoveEvent(this, e);
    }

    bool isDead = false;
    public bool IsDead() {
        return isDead;
    }

    /// <summary>
    /// Player walked on a magic box!
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        if (collision.collider.CompareTag(Defines.TAG_MAGIC_BOX)) {
            OnTouchMagicBox(collision.collider);
        }
    }

    /// <summary>
    /// Stops in place when the player touches a magic box during a slide. The exception is the box
    /// that is the slide's own target, which the normal arrival check handles.
    /// </summary>
    void OnTouchMagicBox(Collider coll) {
        if (!moving || movingTargetGO == null || movingTargetGO.GetInstanceID() == coll.gameObject.GetInstanceID()) {
            return;
        }
        StopMoving2(false);
    }

    /// <summary>
    /// When true, enemy contact stops the slide without killing the player.
    /// </summary>
    bool curInvincible = false;
    public void BeginInvincible() {
        curInvincible = true;
        PlayInvincibleFX();
    }

    public void EndInvincible() {
        curInvincible = false;
        PlayInvincibleFX(false);
    }

    public bool IsInvincible() {
        return curInvincible;
    }


    bool startPosFlag = true;
    Vector2 startFingerPos = Vector2.zero;
    Vector3 nowFingerPos = Vector3.zero;
}
