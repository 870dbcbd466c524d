/*
 * Builds a level scene from a binary level file and drives the startup phases around it. Start
 * registers one handler object per special object type in gameObjDict, then LoadNextScene resolves
 * the next level name and reads the file's header (material names and a loading camera pose) and
 * every item record. Each item is instantiated at once through CreateOneGameObject, which copies
 * its deserialized settings onto the prefab's components and applies the level materials by tag.
 * The phase then moves to POST_LOAD_PROCESSING, and the next Update hands control to the start UI
 * and camera once before settling in COMPLETED. A step-wise drop animation with camera zoom runs
 * only while the phase is START_ANIMING.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelCreator : MonoBehaviour {
    /// <summary>
    /// One deserialized level item: the target transform from the file plus runtime state for
    /// placing and animating its instance. curPos starts 10 units up, and curVelocity and animTime
    /// feed Vector3.SmoothDamp while the instance drops to pos.
    /// </summary>
    private class GAME_OBJECT_ITEM {
        public string prefabPath;
        public Vector3 pos;
        public Vector3 curPos;
        public Vector3 rot;
        public Vector3 sca;

        public GO_TYPE type;
        public UnityEngine.Object attachedData;
        public bool created;
        public Vector3 curVelocity; // For damp vec3
        public GameObject go;
        public float animTime;
        public string objDataParam;

        public GAME_OBJECT_ITEM() {
            type = LevelCreator.GO_TYPE.STATIC;
            created = false;
            curVelocity = Vector3.zero;
            objDataParam = "";
        }
    }

    /// <summary>
    /// Values are the integer type ids stored in each item record of the level file, so renumbering
    /// them breaks existing level data.
    /// </summary>
    enum GO_TYPE {
        STATIC = 0,
        THORN_BALL = 1,
        UMBRELLA = 2,
        THORN = 3,
        EXPLOSION_BLOCK = 4,
        TELEPORT = 5,
        CANNON = 6,
        FOLLOWING_DOG = 7,
        MULTI_FUNCTION_PLATFORM = 8,
        SIMPLE_PLATFORM = 9,
        ELEVATOR = 10,
        FLOOR_THORN = 11,
        DRAGON = 12,
        MAGIC_BOX = 13,
        TRAMPOLINE = 14
    }
    /// <summary>
    /// Load progress checked each frame by Update; POST_LOAD_PROCESSING is handled for one frame
    /// and then replaced by COMPLETED.
    /// </summary>
    enum SCENE_PHASE {
        WAITING = 0,
        LOADING_CFG = 1, START_ANIMING = 2, POST_LOAD_PROCESSING = 3, COMPLETED = 4
    }

    /// <summary>
    /// Set in Awake, so other scripts can reach the active creator once it has woken.
    /// </summary>
    public static LevelCreator instance;

    [SerializeField]
    Material blackMat;

    [SerializeField] GameObject playerMovingFXPrefab;
    [SerializeField] GameObject playerPowerBuffPrefab;

    Material bgMat;
    Material floorMat;
    Material wallMat;

    bool enableSceneLoadingEffect = true;
    List<GAME_OBJECT_ITEM> gameObjectItems = new List<GAME_OBJECT_ITEM>();
    List<GameObject> bgGameObjects = new List<GameObject>();

    /// <summary>
    /// Handlers for item types with no dedicated case in the loading switches; each reads its own
    /// binary payload and later writes it onto the created instance. Filled in Start.
    /// </summary>
    Dictionary<GO_TYPE, GameObjBase> gameObjDict;

    SCENE_PHASE curPhase;

    Camera cameraComponent;
    float oriCamOrthographicSize;
    Vector3 oriCamPos;
    Quaternion oriCamRot;
    /// <summary>
    /// Loading camera pose and orthographic size read from the level file header; these defaults
    /// hold only until a level is loaded.
    /// </summary>
    Vector3 loadingCamPos = Vector3.zero;
    Quaternion loadingCamRot;
    Vector3 loadingCamSca = Vector3.zero;
    float loadingCamSize = 12f;

    /// <summary>
    /// Phase, lighting and the trampoline registry are reset before the file is read, because items
    /// created during loading register trampolines with TrampolineMgr.
    /// </summary>
    public void LoadNextScene() {
        curPhase = LevelCreator.SCENE_PHASE.LOADING_CFG;
        SetRenderLight();
        string cfgFile = "LevelData/" + Data_Game.instance.GetNextLevelName();
        TrampolineMgr.GetInstance().Init();
        LoadGameObjectItems( cfgFile );
    }

    private void Awake() {
        instance = this;
    }

    [RuntimeInitializeOnLoadMethod]
    static void Initialize() {
        Data_Game.instance.Init();
        if(SceneManager.GetActiveScene().buildIndex != 0) {
            SceneManager.LoadScene(0, LoadSceneMode.Single);
        }
    }

    private void Start() {
        // The dictionary must be filled before LoadNextScene, because both the reader and
        // CreateOneGameObject consult it for every type without its own case. Each key is added
        // once; a repeated Add would throw.
        gameObjDict = new Dictionary<GO_TYPE, GameObjBase>();
        gameObjDict.Add( GO_TYPE.MULTI_FUNCTION_PLATFORM , new MultiFunctionPlatform() );
        gameObjDict.Add( GO_TYPE.SIMPLE_PLATFORM, new SimplePlatform() );
        gameObjDict.Add( GO_TYPE.ELEVATOR , new Elevator() );
        gameObjDict.Add( GO_TYPE.FLOOR_THORN , new FloorThorn() );
        gameObjDict.Add( GO_TYPE.DRAGON , new Dragon() );
        gameObjDict.Add( GO_TYPE.STATIC , new FixedThornWall());
        gameObjDict.Add( GO_TYPE.MAGIC_BOX, new MagicBox());
        gameObjDict.Add( GO_TYPE.TRAMPOLINE , new Trampoline());
        LoadNextScene();
    }

    /// <summary>
    /// 给指定GameoObject的所有子物体递归应用指定的Material
    /// </summary>
    /// <param name="go"></param>
    /// <param name="mat"></param>
    /// <param name="tagName"></param>
    /// <param name="matIndex">若为999则表示应用到所有材质上</param>
    void ApplyMatForOneGO(GameObject go, Material mat, string tagName, int matIndex = 999) {
        // Only renderers whose own object carries tagName are changed, the root included, since
        // GetComponentsInChildren also returns the root's renderer.
        Renderer[] renderers = go.transform.GetComponentsInChildren<Renderer>();
        foreach(var render in renderers) {
            if(render.transform.tag != tagName) {
                continue;
            }
            // A fresh array is built and assigned as a whole because sharedMaterials returns a
            // copy, so editing its elements in place would not reach the renderer. Example: three
            // slots with matIndex 1 become original 0, mat, original 2.
            Material[] mats = new Material[render.sharedMaterials.Length];
            for( int i = 0; i < render.sharedMaterials.Length; i ++) {
                if(matIndex == 999) {
                    mats[i] = mat;
                } else {
                    if(matIndex == i) { //  参考Simple Platform脚本
                        mats[i] = mat;
                    } else { // 否则应用其它原材料
                        mats[i] = render.sharedMaterials[i];
                    }
                }
            }
            render.sharedMaterials = mats;
        }
    }

    /// <summary>
    /// Picks the material by the root object's tag. Platforms get the wall material only in slot 1
    /// and keep their other slots, elevators take it in every slot, and other tags are left
    /// untouched.
    /// </summary>
    void ApplyMaterials(ref GameObject go) {
        if(go.tag == Defines.TAG_BACKGROUND) {
            ApplyMatForOneGO(go, bgMat, go.tag);
        } else if(go.tag == Defines.TAG_FLOOR) {
            ApplyMatForOneGO(go, floorMat, go.tag);
        } else if(go.tag == Defines.TAG_WALL) {
            ApplyMatForOneGO(go, wallMat, go.tag);
        } else if(go.CompareTag(Defines.TAG_SIMPLE_PLATFORM) || go.CompareTag( Defines.TAG_MULTI_FUNCTION_PLATFORM)) {
            ApplyMatForOneGO( go , wallMat , go.tag , 1 ); // 应用第二种墙体材质
        } else if(go.CompareTag( Defines.TAG_ELEVATOR )) {
            ApplyMatForOneGO( go , wallMat , go.tag );
        }
    }

    /// <summary>
    /// Loads from Resources under Materials/Backgrounds, Floors and Walls; a name that matches no
    /// asset leaves that field null.
    /// </summary>
    void LoadMaterials( string bgMatName, string floorMatName, string wallMatName) {
        string matResourcePathRoot = "Materials/";
        string fullMatResourcePath = matResourcePathRoot + "Backgrounds/" + bgMatName;
        bgMat = Resources.Load<Material>(fullMatResourcePath);
        fullMatResourcePath = matResourcePathRoot + "Floors/" + floorMatName;
        floorMat = Resources.Load<Material>(fullMatResourcePath);
        fullMatResourcePath = matResourcePathRoot + "Walls/" + wallMatName;
        wallMat = Resources.Load<Material>(fullMatResourcePath);
    }

    /// <summary>
    /// Reads the level file strictly in its stored order: header, loading camera, then itemCount
    /// item records. Each record holds a unique name, prefab path, parameter string, nine floats
    /// for position, Euler rotation and scale, an int type id and a type-specific payload. Any
    /// change in read order or field size misaligns every later field.
    /// </summary>
    void LoadGameObjectItems(string cfgFile) {
        LevelControl.instance.curDisplayLevel = Data_Game.instance.GetCurDisplayLevel();
        // The level is a TextAsset under Resources/LevelData; a missing asset makes the cast null
        // and the bytes access throws.
        Stream s = new MemoryStream( ( Resources.Load( cfgFile ) as TextAsset ).bytes );
        BinaryReader br = new BinaryReader( s );
        // version, objName and matFileName are read to move past them; the loader does not branch
        // on them.
        int version = br.ReadInt32();
        string objName = br.ReadString();
        string matFileName = br.ReadString();
        string bgMatName = br.ReadString();
        string floorMatName = br.ReadString();
        string wallMatName = br.ReadString();

        // 载入初始镜头设置
        loadingCamPos.x = br.ReadSingle(); loadingCamPos.y = br.ReadSingle(); loadingCamPos.z = br.ReadSingle();
        float xRot = br.ReadSingle(); float yRot = br.ReadSingle(); float zRot = br.ReadSingle();
        loadingCamRot = Quaternion.Euler( xRot , yRot , zRot );
        loadingCamSca.x = br.ReadSingle(); loadingCamSca.y = br.ReadSingle(); loadingCamSca.z = br.ReadSingle();
        loadingCamSize = br.ReadSingle();

        // Materials are loaded before any item is created, since CreateOneGameObject applies them
        // through ApplyMaterials.
        LoadMaterials(bgMatName, floorMatName, wallMatName);

        int itemCount = br.ReadInt32();
        for(int i = 0; i < itemCount; i ++) {
            GAME_OBJECT_ITEM goItem = new GAME_OBJECT_ITEM();
            string uniqueName = br.ReadString();
            string prefabPath = br.ReadString();
            goItem.objDataParam = br.ReadString();

            Vector3 pos = Vector3.zero, rot = Vector3.zero, sca = Vector3.zero;
            pos.x = br.ReadSingle(); pos.y = br.ReadSingle(); pos.z = br.ReadSingle();
            rot.x = br.ReadSingle(); rot.y = br.ReadSingle(); rot.z = br.ReadSingle();
            sca.x = br.ReadSingle(); sca.y = br.ReadSingle(); sca.z = br.ReadSingle();

            goItem.pos = pos;
            goItem.rot = rot;
            goItem.sca = sca;
            goItem.curPos = pos;
            // Start point for the drop animation: same x and z as the target, 10 units high.
            goItem.curPos.y = 10f;
            // Per-item SmoothDamp time between 0.1 and 0.4 seconds, so items land at different
            // moments.
            goItem.animTime = UnityEngine.Random.Range(0.1f, 0.4f);

            goItem.prefabPath = Defines.PREFAB_ROOT_PATH + prefabPath;
            // An empty path stays empty instead of becoming the bare root, so CreatePrefabAtPath
            // makes an empty GameObject for it.
            if(prefabPath.Length == 0) {
                goItem.prefabPath = "";
            }

            // Each known id reads its own payload from the same reader. An id with neither a case
            // here nor an entry in gameObjDict reads nothing more and stays STATIC, so the file
            // must hold no payload for it.
            int objType = br.ReadInt32();
            switch(objType) {
                case (int)GO_TYPE.THORN_BALL:
                    ThornBallData ballData = new ThornBallData();
                    ballData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.THORN_BALL;
                    goItem.attachedData = ballData;
                    break;
                case (int)GO_TYPE.UMBRELLA:
                    UmbrellaData umbrellaData = new UmbrellaData();
                    umbrellaData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.UMBRELLA;
                    goItem.attachedData = umbrellaData;
                    break;
                case (int)GO_TYPE.THORN:
                    ThornData thornData = new ThornData();
                    thornData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.THORN;
                    goItem.attachedData = thornData;
                    break;
                case (int)GO_TYPE.EXPLOSION_BLOCK:
                    ExplosionBlockData expBlockData = new ExplosionBlockData();
                    expBlockData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.EXPLOSION_BLOCK;
                    goItem.attachedData = expBlockData;
                    break;
                case (int)GO_TYPE.TELEPORT:
                    TeleportData teleportData = new TeleportData();
                    teleportData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.TELEPORT;
                    goItem.attachedData = teleportData;
                    break;
                case (int)GO_TYPE.CANNON:
                    CannonData cannonData = new CannonData();
                    cannonData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.CANNON;
                    goItem.attachedData = cannonData;
                    break;
                case (int)GO_TYPE.FOLLOWING_DOG:
                    FollowingDogData dogData = new FollowingDogData();
                    dogData.LoadFromBinFile( ref br );
                    goItem.type = GO_TYPE.FOLLOWING_DOG;
                    goItem.attachedData = dogData;
                    break;
                default:
                    if( gameObjDict.ContainsKey( (GO_TYPE)objType ) ) {
                        goItem.type = (GO_TYPE)objType;
                        goItem.attachedData = gameObjDict[ (GO_TYPE)objType ].LoadFromBinFile( ref br );
                    }
                    break;
            }

            // Items whose prefab path contains "bg" are not instantiated here. A player item is
            // redirected to the prefab of the player id currently in use, replacing the whole path
            // including the root prefix.
            if(!goItem.prefabPath.Contains("bg")) {
                if(goItem.prefabPath.Contains("player")) {
                    goItem.prefabPath = "Prefabs/players/player" + Data_Game.instance.curUsedPlayerId;
                }
                // Created with anim false, so each object appears directly at its stored position;
                // a null result means the item was skipped and gets no name or setup.
                goItem.go = CreateOneGameObject(goItem, false);
                if(goItem.go) {
                    goItem.go.name = uniqueName;
                    OnOneGameObjectCreated( goItem.go );
                }
                if(goItem.prefabPath.Contains("bg")) {
                    bgGameObjects.Add( goItem.go );
                }
            }
        }

        br.Close();
        s.Close();

        // Loading runs in one call, so the phase moves straight to post-load handling, which
        // Update picks up on its next frame.
        curPhase = LevelCreator.SCENE_PHASE.POST_LOAD_PROCESSING;
    }

    /// <summary>
    /// Per-instance setup by tag after placement: the player gets the audio listener and two
    /// attached effects, trampolines join TrampolineMgr, and magic boxes are set to y 0.5,
    /// overriding the y placed by CreateOneGameObject.
    /// </summary>
    void OnOneGameObjectCreated(GameObject go) {
        if(go.CompareTag( Defines.TAG_PLAYER) ) {
            go.AddComponent<AudioListener>();
            GameObject fx = Instantiate(playerMovingFXPrefab);
            fx.transform.SetParent(go.transform);
            fx.transform.localPosition = Vector3.zero;

            GameObject buffIndicator = Instantiate(playerPowerBuffPrefab);
            buffIndicator.transform.SetParent(go.transform);
            // The buff indicator sits 1.25 units above the player's origin in local space, at 0.35
            // of the player's scale.
            buffIndicator.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            buffIndicator.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
        }
        if(go.CompareTag(Defines.TAG_TRAMPOLINE)) {
            TrampolineMgr.GetInstance().AddOneTrampoline( go );
        }
        if(go.CompareTag(Defines.TAG_MAGIC_BOX)) {
            go.transform.position = new Vector3(go.transform.position.x, 0.5f, go.transform.position.z);
        }
    }
    /// <summary>
    /// 根据参数创建一个GameObject。
    /// </summary>
    /// <param name="goItem">目标Item（游戏物体的反序列化数据）</param>
    /// <param name="anim">是否有从空中快速降落的动画效果</param>
    /// <returns>创建后的目标实例</returns>
    GameObject CreateOneGameObject(GAME_OBJECT_ITEM goItem, bool anim = true) {
        // Returns null for the key item once the current level's key is recorded as got, so
        // callers must check the result before using it.
        if(goItem.prefabPath.Contains( "KeyBox" )) {
            if( TreasureChestManager.GetInstance().IsLevelKeyGot( Data_Game.instance.GetCurDisplayLevel() ) ) {
                return null; // 如果本关宝箱已经开过，就不需要创建钥匙了
            }
        }

        GameObject go = CreatePrefabAtPath(goItem.prefabPath);

        go.transform.localScale = goItem.sca;
        go.transform.rotation = Quaternion.Euler(goItem.rot.x, goItem.rot.y, goItem.rot.z);

        // Each road dot adds one to the level's total, so the count matches the dots actually
        // instantiated.
        if(go.CompareTag(Defines.TAG_ROAD_DOT)) {
            LevelControl.instance.curLevelTotalRoadDots ++;
        }
        // Copies the deserialized settings onto the component of the same type on the instance;
        // the prefab must carry that component, or GetComponent yields null and the assignment
        // throws. Types without a case go through their gameObjDict handler, which also receives
        // the item's parameter string.
        switch(goItem.type ) {
            case GO_TYPE.THORN_BALL:
                go.transform.GetComponent<ThornBallData>().movingStartPos = ( goItem.attachedData as ThornBallData ).movingStartPos;
                go.transform.GetComponent<ThornBallData>().movingEndPos = ( goItem.attachedData as ThornBallData ).movingEndPos;
                go.transform.GetComponent<ThornBallData>().movingSpeed = ( goItem.attachedData as ThornBallData ).movingSpeed;
                go.transform.GetComponent<ThornBallData>().attackRate = ( goItem.attachedData as ThornBallData ).attackRate;
                break;
            case GO_TYPE.UMBRELLA:
                go.transform.GetComponent<UmbrellaData>().coolDownTime = ( goItem.attachedData as UmbrellaData ).coolDownTime;
                go.transform.GetComponent<UmbrellaData>().scalingTime = (goItem.attachedData as UmbrellaData).scalingTime;
                go.transform.GetComponent<UmbrellaData>().minScale = ( goItem.attachedData as UmbrellaData ).minScale;
                go.transform.GetComponent<UmbrellaData>().maxScale = ( goItem.attachedData as UmbrellaData ).maxScale;
                go.transform.GetComponent<UmbrellaData>().scaleUpDuration = ( goItem.attachedData as UmbrellaData ).scaleUpDuration;
                break;
            case GO_TYPE.THORN:
                go.transform.GetComponent<ThornData>().coolDownTime = ( goItem.attachedData as ThornData ).coolDownTime;
                go.transform.GetComponent<ThornData>().showDuration = ( goItem.attachedData as ThornData ).showDuration;
                break;
            case GO_TYPE.EXPLOSION_BLOCK:
                go.transform.GetComponent<ExplosionBlockData>().explosionForce = ( goItem.attachedData as ExplosionBlockData ).explosionForce;
                go.transform.GetComponent<ExplosionBlockData>().partsDuration = (goItem.attachedData as ExplosionBlockData).partsDuration;
                break;
            case GO_TYPE.TELEPORT:
                go.transform.GetComponent<TeleportData>().id = ( goItem.attachedData as TeleportData ).id;
                go.transform.GetComponent<TeleportData>().targetId = (goItem.attachedData as TeleportData).targetId;
                go.transform.GetComponent<TeleportData>().targetPos = (goItem.attachedData as TeleportData).targetPos;
                break;
            case GO_TYPE.CANNON:
                go.transform.GetComponent<CannonData>().coolDownTime = ( goItem.attachedData as CannonData ).coolDownTime;
                go.transform.GetComponent<CannonData>().bulletSpeed = ( goItem.attachedData as CannonData ).bulletSpeed;
                break;
            case GO_TYPE.FOLLOWING_DOG:
                go.transform.GetComponent<FollowingDogData>().startMovingDelayTime = ( goItem.attachedData as FollowingDogData ).startMovingDelayTime;
                go.transform.GetComponent<FollowingDogData>().livingTime = ( goItem.attachedData as FollowingDogData ).livingTime;
                go.transform.GetComponent<FollowingDogData>().movingSpeed = ( goItem.attachedData as FollowingDogData ).movingSpeed;
                break;
            default:
                if(gameObjDict.ContainsKey( goItem.type ))
                {
                    gameObjDict[goItem.type].SetDataToGameObjectComponent(ref go, goItem.attachedData);
                    gameObjDict[goItem.type].PostCreateInstanceInGame( go, goItem.objDataParam );
                }
                break;
        }
        ApplyMaterials(ref go);
        // Without animation the object is placed at its target; with it, the object starts at
        // curPos, 10 units above, for CreateSceneInSteps to lower.
        if(!anim) {
            go.transform.position = goItem.pos;
        } else {
            go.transform.position = goItem.curPos;
        }
        return go;
    }

    /// <summary>
    /// Moves each item one frame toward its target and counts the finished ones. A missing instance
    /// counts at once, one within 0.01 above its target or anywhere below it is snapped there, and
    /// the rest move by SmoothDamp. Example: y 10 toward 0 keeps damping until y is 0.01 or less,
    /// then snaps to 0. Once every item counts, which holds at once for an empty list, the phase
    /// moves on.
    /// </summary>
    void CreateSceneInSteps() {
        int createdCount = 0;
        for(int i = 0; i < gameObjectItems.Count; i ++) {
            if(!gameObjectItems[i].go) {
                createdCount ++;
                continue;
            }
            if(gameObjectItems[i].go.transform.position.y - gameObjectItems[i].pos.y <= 0.01) {
                gameObjectItems[i].go.transform.position = gameObjectItems[i].pos;
                createdCount ++;
                continue;
            }
            gameObjectItems[i].go.transform.position = Vector3.SmoothDamp(
                gameObjectItems[i].go.transform.position,
                gameObjectItems[i].pos, ref gameObjectItems[i].curVelocity,
                gameObjectItems[i].animTime);
        }
        if(createdCount >= gameObjectItems.Count) {
            curPhase = LevelCreator.SCENE_PHASE.POST_LOAD_PROCESSING;
        }
    }

    /// <summary>
    /// 设置渲染光照为环境光，以便模型贴图显示得更清晰
    /// </summary>
    void SetRenderLight() {
        // Flat white ambient light lights every surface evenly, so textures show without
        // directional shading.
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
        RenderSettings.ambientSkyColor = Color.white;
    }

    /// <summary>
    /// An empty path yields a new empty GameObject; a path with no resource is logged before
    /// Instantiate is called with the missing object.
    /// </summary>
    GameObject CreatePrefabAtPath(string path) {
        if(path.Length == 0) {
            return new GameObject();
        }
        UnityEngine.Object o = Resources.Load(path);
        if(!o) {
            Debug.Log("!!!!! path=" + path);
        }
        return Instantiate(o) as GameObject;
    }

    /// <summary>
    /// Snaps every item straight to its target; each item must have an instance, as a null go would
    /// throw here.
    /// </summary>
    void SetAllToOriginalPos()
    {
        for(int i = 0; i < gameObjectItems.Count; i ++)
        {
            gameObjectItems[i].go.transform.position = gameObjectItems[i].pos;
        }
    }

    void ShowUI() {
        UIPageMgr.GetInstance().ShowPage( UIPageMgr.PAGE_TYPE.HOME );
        UI_HUD.instance.ShowHUD( true , true , true , false , true );
    }

    void Update() {
        // 创建第一个场景
        if(this.curPhase == LevelCreator.SCENE_PHASE.START_ANIMING) {
            CreateSceneInSteps();
            // 摄像机拉伸
            if(cameraComponent && cameraComponent.orthographicSize > 11.0f) {
                cameraComponent.orthographicSize -= Time.deltaTime*15f;
                return;
            }
        } else if(curPhase == LevelCreator.SCENE_PHASE.POST_LOAD_PROCESSING) {
            // This branch runs once, since the phase becomes COMPLETED right away. It needs an
            // object tagged GradientBKImage with a UIGradient, and GradientBKMgr is initialised
            // before its next config id and offset are read.
            UI_StartPage.instance.AcceptSlider();
            CameraFollow.instance.SetCameraPhase( CameraFollow.CAMERA_PHASE.WAIT_FOR_TAP_TO_PLAY );
            curPhase = LevelCreator.SCENE_PHASE.COMPLETED;
            GradientBKMgr.GetInstance().Init();
            GameObject.FindGameObjectWithTag( "GradientBKImage" ).GetComponent<UIGradient>().ChangeGradient( 
                GradientBKMgr.GetInstance().nextUseCfgFileId , GradientBKMgr.GetInstance().nextUseOffset );
        }
    }
    /// <summary>
    /// Swaps the black material onto every recorded background object, changing only renderers that
    /// share that object's tag.
    /// </summary>
    public void TurnBackgroundToBlack()
    {
        foreach(GameObject bg in bgGameObjects) {
            ApplyMatForOneGO(bg, this.blackMat, bg.tag);
        }
    }

    void OnDestroy() {
        // Clears the shared first-load flag when this creator is destroyed.
        GlobalUnloadData.firstLoadScene = false;
    }
}
