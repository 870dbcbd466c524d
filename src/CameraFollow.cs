/*
 * Drives the main camera through a level's phases. Update moves or zooms the camera according to
 * curPhase, and SetCameraPhase applies one-time transitions when another script changes the phase.
 * The target is the first object tagged as player, looked up in Start and again whenever it is
 * missing. The SIMPLE_LOADING_SCENE transition saves the camera's size, position and rotation and
 * then moves it to a distant z with a small orthographic size; entering IN_PLAY later tweens back
 * to those saved values. VICTORY tweens the camera toward the model and, after a delay, asks
 * LevelControl for the next level.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using DG.Tweening;

public class CameraFollow : MonoBehaviour {

    public static CameraFollow instance;

    private Transform target;
    private PlayerControl pc;
    /// <summary>
    /// Approximate time SmoothDamp takes to catch up with the follow position.
    /// </summary>
    private float smoothTime = 0.4f;

    /// <summary>
    /// SmoothDamp's running velocity. It must persist between frames for the damping to work.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    public enum CAMERA_PHASE
    {
        DO_NOTHING, // 不要去操控摄像机
        SIMPLE_LOADING_SCENE, // 进角色选择场景时(不再放大).
        LOADING_SCENE, // 进场景时.
        WAIT_FOR_TAP_TO_PLAY, // 等待玩家点击屏幕后变为游戏中.
        ZOOMING_IN_TO_PLAY, // 摄像头由远拉近时.
        IN_PLAY, // 玩游戏.
        VICTORY, // 到达终点.
        COMPLETED // 已经完成.
    }

    /// <summary>
    /// Starts as DO_NOTHING, the enum default, so Update only searches for the target until a phase
    /// is set.
    /// </summary>
    private CAMERA_PHASE curPhase;

    private Vector3 camOffset; // 镜头与目标的偏移量.
    private Camera camComp;
    private float oriCamOrthographicSize;

    class ZoomInToPlayCamData
    {
        public float ori_camSize;
        public Vector3 ori_camPos;
        public Quaternion ori_camRot;
    }
    private ZoomInToPlayCamData zoomInToPlayCamData = new ZoomInToPlayCamData();
    /// <summary>
    /// Set by the SIMPLE_LOADING_SCENE transition. IN_PLAY restores the saved view only when this
    /// is true.
    /// </summary>
    private bool needToZoomInToPlay = false;

    void Awake() {
        instance = this;
    }

    void Start ()
    {
        // Start may find no player yet; Update retries every frame while target is null.
        GameObject[] retObjs = GameObject.FindGameObjectsWithTag(Defines.TAG_PLAYER);
        if (retObjs.Length > 0)
        {
            target = retObjs[0].transform;
            pc = target.GetComponent<PlayerControl>();
        }

        camComp = GetComponent<Camera>();
        oriCamOrthographicSize = camComp.orthographicSize;
    }

    void Update ()
    {
        if (target == null)
        {
            GameObject[] retObjs = GameObject.FindGameObjectsWithTag(Defines.TAG_PLAYER);
            if (retObjs.Length > 0)
            {
                target = retObjs[0].transform;
                pc = target.GetComponent<PlayerControl>();
            }
        }

        // Each frame the camera sits 11 units behind and 23.1 above the target, looking at it,
        // while the orthographic size shrinks by 25 per second. For example, at 60 fps the size
        // drops about 0.42 per frame.
        if (curPhase == CAMERA_PHASE.LOADING_SCENE)
        {
            if (camComp.orthographicSize > oriCamOrthographicSize)
            {
                float camDistance = 11;
                float camHeight = 23.1f;
                Vector3 pos = target.position - target.forward * camDistance + Vector3.up * camHeight;
                transform.position = pos;
                camComp.transform.LookAt(target);
                camComp.orthographicSize -= Time.deltaTime * 25;

            }
            else
            {
                // Once the size is back at its starting value, it is snapped to that value to undo
                // any overshoot. The current offset then becomes the follow offset used by the
                // following phases.
                camComp.orthographicSize = oriCamOrthographicSize;
                camOffset = transform.position - target.position;
            }
        }
        else
        if (curPhase == CAMERA_PHASE.IN_PLAY || curPhase == CAMERA_PHASE.WAIT_FOR_TAP_TO_PLAY)
        {
            // WAIT_FOR_TAP_TO_PLAY also follows, so the camera keeps its offset from the target
            // before play starts.
            Vector3 pos2 = camOffset + target.position;
            transform.position = Vector3.SmoothDamp(transform.position, pos2, ref velocity, smoothTime);

        }else
        if (curPhase == CAMERA_PHASE.VICTORY)
        {
        }else
        if (curPhase == CAMERA_PHASE.ZOOMING_IN_TO_PLAY){

            // Grows the size by 15 per second up to the saved size, then switches to IN_PLAY
            // following.
            if (camComp.orthographicSize < zoomInToPlayCamData.ori_camSize)
            {
                camComp.orthographicSize += Time.deltaTime * 15;

            }
            else
            {
                camComp.orthographicSize = zoomInToPlayCamData.ori_camSize;
                curPhase = CAMERA_PHASE.IN_PLAY;
            }
        }
    }

    private void MoveDownALittleBit(){

        // posTar keeps the current x and z and is given a fixed height of 5.
        Vector3 posTar = transform.position + new Vector3(0f, 0f, 0f);

        Vector3 angles = transform.localEulerAngles;
        float y = transform.localEulerAngles.y;
        float z = transform.localEulerAngles.z;

        posTar.y = 5f;

        // Both tweens last one second, matching the Invoke delay, so the next level loads as they
        // finish.
        transform.DOMove(posTar, 1f, false);
        transform.DORotate(Quaternion.Euler(15f, y, z).eulerAngles, 1f);

        // 等一下，再去加载下一关.
        Invoke("GotoNextLevel", 1f);
    }

    private void GotoNextLevel()
    {
        // 再加载下一关.
        LevelControl.instance.GotoNextLevel();
    }

    public void StareModel()
    {
        // A negative near plane stops nearby geometry from being clipped as the camera moves close
        // to the model.
        camComp.nearClipPlane = -80f;
        
        // Assumes the model that carries the Animator is the target's first child.
        Transform tarPlayer = target.transform.GetChild(0);

        // 人物这时要乱动.
        Animator anim = tarPlayer.GetComponent<Animator>();
        if (anim)
        {
            anim.SetBool("victory", true);
        }

        // dir is taken before the extra 2 units are added, so it is (0,-1,-5). The camera ends 3
        // units up but is tilted as if aimed from 1 unit up.
        Vector3 posTar = target.transform.position + Vector3.forward * 5 + Vector3.up * 1f;
        Vector3 dir = target.transform.position - posTar;
        posTar.y += 2f;

        float duration = 1.5f;
        Tween tw = transform.DOMove(posTar, duration, false);

        // The zoom to orthographic size 3 starts only after the 1.5 s move, so move and zoom
        // together take 3 s, just under the 3.2 s wait before GotoNextLevel.
        tw.onComplete = () => {

            DOTween.To(() => camComp.orthographicSize, x => camComp.orthographicSize = x,
                                           3f,
                                           1.5f);
        };

        Quaternion quaternion = Quaternion.LookRotation(dir);
        Vector3 rot = quaternion.eulerAngles;

        transform.DORotate(rot, duration);

        Invoke("GotoNextLevel", 3.2f);
    }

    public void SetCameraPhase(CAMERA_PHASE phase){
        // The phase is assigned first, so a branch below can override it; for example,
        // SIMPLE_LOADING_SCENE becomes WAIT_FOR_TAP_TO_PLAY.
        curPhase = phase;

        if (curPhase == CAMERA_PHASE.VICTORY)
        {
            StareModel();
        }
        else if (curPhase == CAMERA_PHASE.IN_PLAY)
        {
            // Without a prior SIMPLE_LOADING_SCENE, IN_PLAY simply follows with the existing
            // offset.
            if (needToZoomInToPlay)
            {
                AudioManager.instance.PlaySFX(AudioManager.SFX_TYPE.INSCENE1);
                // 由远拉近到近处观看.
                camComp.orthographicSize = zoomInToPlayCamData.ori_camSize;
                // The saved size is applied at once, while position and rotation tween back over
                // one second.
                transform.DOMove(zoomInToPlayCamData.ori_camPos, 1f, false);
                Vector3 ori_rot = zoomInToPlayCamData.ori_camRot.eulerAngles;
                transform.DORotate(ori_rot, 1f);

                curPhase = CAMERA_PHASE.IN_PLAY;
            }
        }
        else if (curPhase != CAMERA_PHASE.LOADING_SCENE)
        {
            if (curPhase == CAMERA_PHASE.SIMPLE_LOADING_SCENE)
            {
                camOffset = transform.position - target.position;

                // 保存从远到近的数据，用于游戏正是开始时，由远到近的镜头部.
                zoomInToPlayCamData.ori_camSize = oriCamOrthographicSize;
                zoomInToPlayCamData.ori_camPos = this.transform.position;
                zoomInToPlayCamData.ori_camRot = this.transform.localRotation;

                // The camera is placed 104 below the target's z, shifted 0.3 in x, with its y
                // kept.
                float z = this.target.position.z - 104;
                camComp.orthographicSize = 3;
                // 计算与原先的差值，得到本次的偏移量.
                this.transform.position = new Vector3(this.transform.position.x + 0.3f, this.transform.position.y, z);
                this.transform.localRotation = Quaternion.Euler(20, 0, 0);

                target.transform.localRotation = Quaternion.Euler(0, 180f, 0);

                // Marks that the saved view must be restored when IN_PLAY is entered.
                needToZoomInToPlay = true;

                curPhase = CAMERA_PHASE.WAIT_FOR_TAP_TO_PLAY;
            }else
            if (curPhase == CAMERA_PHASE.WAIT_FOR_TAP_TO_PLAY)
            {
                // The offset is updated only when a target exists; GoDirectToStartUIPage searches
                // for a target again before using it.
                if (target)
                {
                    target.transform.localRotation = Quaternion.Euler(0, 180f, 0);
                    camOffset = transform.position - target.position;
                }

                GoDirectToStartUIPage();
            }
            else
            if (curPhase == CAMERA_PHASE.COMPLETED)
            {
                // 已完成时，回场景选择界面，将镜头调整至可视点.
                Vector3 pos2 = camOffset + target.position;
                // Returns to the follow position from the last stored offset over one second.
                transform.DOMove(pos2, 1f, false);
            }
        }
    }

    private void ShowUI()
    {
        UI_HUD.instance.ShowHUD(true, true, true, false, true);

        UIPageMgr.GetInstance().ShowPage(UIPageMgr.PAGE_TYPE.HOME);

        UI_StartPage.instance.AcceptSlider();
    }

    public void GoDirectToStartUIPage()
    {
        if (target == null)
        {
            GameObject[] retObjs = GameObject.FindGameObjectsWithTag(Defines.TAG_PLAYER);
            if (retObjs.Length > 0)
            {
                target = retObjs[0].transform;
                pc = target.GetComponent<PlayerControl>();
            }
        }

        // The start view is a fixed offset from the target: (14.7,39.38,-49.4) minus (15,0.1,-33)
        // gives (-0.3,39.28,-16.4).
        Vector3 pos = new Vector3(14.7f, 39.38f, -49.4f) - new Vector3(15, 0.1f, -33) + target.position;
        transform.position = pos;
        transform.localRotation = Quaternion.Euler(65f, 0, 0);

        camComp.orthographicSize = oriCamOrthographicSize;
        // Recording the offset here means following in WAIT_FOR_TAP_TO_PLAY and IN_PLAY keeps this
        // framing.
        camOffset = transform.position - target.position;
        ShowUI();
    }

    public void DoShake()
    {
        // A half-second shake of up to 3 units in x and y, with no z strength so depth stays
        // fixed, 10 vibrations, and fadeOut enabled.
        transform.DOShakePosition(0.5f, new Vector3(3, 3, 0), 10, 90.0f, false, true).SetEase(Ease.InOutBounce);
    }
}
