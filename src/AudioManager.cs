/*
 * Plays background music and sound effects for one scene, with a single instance reached through a
 * static field. The scene type chosen in the inspector decides which of the two music sources the
 * music methods touch. Effects go through one shared effect source, or through a temporary source
 * at a world position. Update runs two volume fades: a fade-in started by PlayBGM and a fade-out
 * started by the first win effect. Effect clips are looked up in a dictionary built in Start,
 * except road-dot hits, which step through an array whose position StartMoving resets.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static AudioManager instance;

    public enum SCENE_TYPE {
        GAME = 0,
        SHOP = 1,
    }

    public enum SFX_TYPE {
        UI_CLICK = 0,
        PLAYER_MOVING = 1,
        PLAYER_STOP = 2,
        PLAYER_DEAD = 3,
        CANNON_FIRE = 4,
        HIT_ROCK = 5,
        HIT_ROAD_DOT = 6,
        TELEPORT = 7,
        INSCENE1 = 8,
        INSCENE2 = 9,
        WIN1 = 10,
        WIN2 = 11,
        UI_BACK = 12,
        UNLOCK_NEW_CHAR = 13,
        DOG_SHOW = 14,
        HIT_OUT_KEY = 15,
        OPENBOX_SUCCEED = 16,
        OPENBOX_FAILED = 17,
        OPENBOX_GOT_COINS = 18,
        OPENBOX_GOT_KEYS = 19,
        OPENBOX_GOT_SKIN = 20,
        OPENBOX_FLYING_COINS = 21,
        PLAY_FIREWORKS = 22,
    }

    [SerializeField]
    private SCENE_TYPE sceneType;

    [SerializeField]
    private AudioSource gameBgmAudioSource;
    [SerializeField]
    private AudioSource shopBgmAudioSource;
    [SerializeField]
    private AudioSource sfxAudioSource;


    //音效素材
    [SerializeField]
    private AudioClip movingAudio;
    [SerializeField]
    private AudioClip stopAudio;
    [SerializeField]
    private AudioClip deadAudio;
    [SerializeField]
    private AudioClip uiClickAudio;
    [SerializeField]
    private AudioClip cannonFireAudio;
    [SerializeField]
    private AudioClip hitRockAudio;
    [SerializeField]
    private AudioClip[] hitRoadDotAudio;
    [SerializeField]
    private AudioClip teleportAudio;
    [SerializeField]
    private AudioClip inSceneAudio1;
    [SerializeField]
    private AudioClip inSceneAudio2;
    [SerializeField]
    private AudioClip winAudio1;
    [SerializeField]
    private AudioClip winAudio2;
    [SerializeField]
    private AudioClip uiBackAudio;
    [SerializeField]
    private AudioClip unlockNewCharacterAudio;
    [SerializeField]
    private AudioClip dogShowAudio;
    [SerializeField]
    private AudioClip hitOutKeyAudio;
    [SerializeField]
    private AudioClip openBoxSucceedAudio;
    [SerializeField]
    private AudioClip openBoxFailedAudio;
    [SerializeField]
    private AudioClip openBoxGotCoinAudio;
    [SerializeField]
    private AudioClip openBoxGotKeysAudio;
    [SerializeField]
    private AudioClip openBoxGotSkinAudio;
    [SerializeField]
    private AudioClip openBoxFlyingCoinsAudio;
    [SerializeField] private AudioClip fireWorksAudio;


    /// <summary>
    /// Filled once in Start. Road-dot hits are kept out of it and use the hitRoadDotAudio array
    /// instead.
    /// </summary>
    Dictionary<SFX_TYPE, AudioClip> sfxDict;
    /// <summary>
    /// Next index into hitRoadDotAudio. Each road-dot hit advances it, and StartMoving puts it back
    /// to 0.
    /// </summary>
    int curRoadDotIndex;

    /// <summary>
    /// Set by PlayBGM so Update raises the current scene's music from 0 back to bgmMaxVolume over
    /// several frames.
    /// </summary>
    private bool bgmSmoothLoundOn = false;
    /// <summary>
    /// Volume the game music source had when PlayBGM started the fade-in; it is the fade's target.
    /// </summary>
    private float bgmMaxVolume;

    /// <summary>
    /// Set when WIN1 plays, so Update fades the game music down to silence.
    /// </summary>
    private bool bgmSmoothLoundOff = false;

    void Start () {
        instance = this;
        InitSfxDict();
	}

    void Update() {
        // Each frame moves the volume a fraction of the remaining gap toward the target. At 60
        // frames per second t is about 0.0083, so roughly 0.8 percent of the gap closes per frame.
        // Once the volume is within Defines.EPSILON of the target, it is snapped to the target and
        // the fade ends.
        if(bgmSmoothLoundOn) {
            float curVol = 0;
            if (sceneType == SCENE_TYPE.GAME) {
                curVol = gameBgmAudioSource.volume;
            }
            else if (sceneType == SCENE_TYPE.SHOP) {
                curVol = shopBgmAudioSource.volume;
            }
            if (System.Math.Abs(curVol - bgmMaxVolume) < Defines.EPSILON) {
                bgmSmoothLoundOn = false;
                if (sceneType == SCENE_TYPE.GAME) {
                    gameBgmAudioSource.volume = bgmMaxVolume;
                }
                else if (sceneType == SCENE_TYPE.SHOP) {
                    shopBgmAudioSource.volume = bgmMaxVolume;
                }
                return;
            }
            else {
                curVol = Mathf.Lerp(curVol, bgmMaxVolume, Time.deltaTime * 0.5f);
                if (sceneType == SCENE_TYPE.GAME) {
                    gameBgmAudioSource.volume = curVol;
                }
                else if (sceneType == SCENE_TYPE.SHOP) {
                    shopBgmAudioSource.volume = curVol;
                }
            }
        }

        //胜利时 背景音乐降低
        if(bgmSmoothLoundOff) {
            // With t = deltaTime * 2.5, about 4 percent of the remaining volume goes each frame at
            // 60 frames per second. Below 0.01 the volume is set to exactly 0 and the fade stops.
            // This fade only touches the game music source.
            gameBgmAudioSource.volume = Mathf.Lerp(gameBgmAudioSource.volume, 0f, Time.deltaTime * 2.5f);
            if (gameBgmAudioSource.volume <= 0.01f)
            {
                gameBgmAudioSource.volume = 0;
                bgmSmoothLoundOff = false;
            }
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each effect type may appear only once here.
    /// Types with no entry are skipped without a sound by both play methods.
    /// </summary>
    void InitSfxDict() {
        sfxDict = new Dictionary<SFX_TYPE, AudioClip>();
        sfxDict.Add(SFX_TYPE.UI_CLICK, uiClickAudio);
        sfxDict.Add(SFX_TYPE.PLAYER_DEAD, deadAudio);
        sfxDict.Add(SFX_TYPE.CANNON_FIRE, cannonFireAudio);
        sfxDict.Add(SFX_TYPE.HIT_ROCK, hitRockAudio);
        sfxDict.Add(SFX_TYPE.PLAYER_MOVING, movingAudio);
        sfxDict.Add(SFX_TYPE.TELEPORT, teleportAudio);

        ///////////////////////////////////////////////////////
        ////新增音效
        sfxDict.Add(SFX_TYPE.INSCENE1, inSceneAudio1);
        sfxDict.Add(SFX_TYPE.INSCENE2, inSceneAudio2);
        sfxDict.Add(SFX_TYPE.WIN1, winAudio1);
        sfxDict.Add(SFX_TYPE.WIN2, winAudio2);
        sfxDict.Add(SFX_TYPE.UI_BACK, uiBackAudio);
        sfxDict.Add(SFX_TYPE.UNLOCK_NEW_CHAR, unlockNewCharacterAudio);
        sfxDict.Add(SFX_TYPE.DOG_SHOW, dogShowAudio);
        sfxDict.Add(SFX_TYPE.HIT_OUT_KEY, hitOutKeyAudio);

        sfxDict.Add(SFX_TYPE.OPENBOX_SUCCEED, openBoxSucceedAudio);
        sfxDict.Add(SFX_TYPE.OPENBOX_FAILED, openBoxFailedAudio);
        sfxDict.Add(SFX_TYPE.OPENBOX_GOT_COINS, openBoxGotCoinAudio);
        sfxDict.Add(SFX_TYPE.OPENBOX_GOT_KEYS, openBoxGotKeysAudio);
        sfxDict.Add(SFX_TYPE.OPENBOX_GOT_SKIN, openBoxGotSkinAudio);
        sfxDict.Add(SFX_TYPE.OPENBOX_FLYING_COINS, openBoxFlyingCoinsAudio);
        sfxDict.Add(SFX_TYPE.PLAY_FIREWORKS, fireWorksAudio);
    }

    /// <summary>
    /// Plays at a world position through a temporary source. It does not apply the music side
    /// effects that PlaySFX applies for INSCENE1, PLAYER_DEAD and WIN1.
    /// </summary>
    public void PlaySFXAtPoint(SFX_TYPE type, Vector3 pos) {
        if (Data_Game.instance.SoundOn == 0) {
            return;
        }
        // Road-dot hits play the clips in array order. With three clips, hits one to three play
        // clips 0, 1 and 2, and later hits are silent until StartMoving.
        if (type == SFX_TYPE.HIT_ROAD_DOT) {
            if (curRoadDotIndex < hitRoadDotAudio.Length) {
                AudioSource.PlayClipAtPoint(hitRoadDotAudio[curRoadDotIndex], pos);
                ++curRoadDotIndex;
            }
        }
        else {
            if (sfxDict.ContainsKey(type)) {
                AudioSource.PlayClipAtPoint(sfxDict[type], pos);
            }
        }
    }

    public void PlaySFX(SFX_TYPE type) {
        if (Data_Game.instance.SoundOn == 0) {
            return;
        }
        if (type == SFX_TYPE.HIT_ROAD_DOT) {
            if (curRoadDotIndex < hitRoadDotAudio.Length) {
                sfxAudioSource.PlayOneShot(hitRoadDotAudio[curRoadDotIndex]);
                ++curRoadDotIndex;
            }
        }
        else {
            if (sfxDict.ContainsKey(type)) {
                //游戏场景内
                if (type == SFX_TYPE.INSCENE1) {
                    //InSceneLine 1 与背景音冲突暂停背景音
                    PauseBGM();
                    // ResumeBGM is scheduled through Invoke by its method name, so renaming that
                    // method leaves the music paused. The music comes back 1.4 seconds later.
                    float time = 1.4F;
                    Invoke("ResumeBGM", time);
                }
                else if (type == SFX_TYPE.PLAYER_DEAD) {   //立即终止背景音乐
                    StopBGM();
                }
                //游戏胜利
                if (type == SFX_TYPE.WIN1) {
                    // Starts the fade-out handled in Update; the win clip itself still plays
                    // below.
                    bgmSmoothLoundOff = true;
                }


                // PlayOneShot lets effects overlap on the one shared source instead of cutting
                // each other off.
                sfxAudioSource.PlayOneShot(sfxDict[type]);
            }
        }
    }

    public void PauseBGM() {
        if (Data_Game.instance.SoundOn == 0) {
            return;
        }
        // Only the source for the current scene type is paused, and only if it is playing.
        if (sceneType == SCENE_TYPE.GAME) {
            if(gameBgmAudioSource.isPlaying) {
                gameBgmAudioSource.Pause();
            }
        }
        else if (sceneType == SCENE_TYPE.SHOP) {
            if(shopBgmAudioSource.isPlaying) {
                shopBgmAudioSource.Pause();
            }
        }
    }

    public void ResumeBGM() {
        if (Data_Game.instance.SoundOn == 0) {
            return;
        }
        if(sceneType == SCENE_TYPE.GAME) {
            gameBgmAudioSource.UnPause();
        }
        else if(sceneType == SCENE_TYPE.SHOP)
        {
            shopBgmAudioSource.UnPause();
        }
    }
    
    /// <summary>
    /// In the game scene, when GlobalUnloadData.firstLoadScene is false, the source's current
    /// volume is saved as the target, the volume is set to 0 and Update raises it again. On a first
    /// load, or in the shop scene, the music starts at its set volume.
    /// </summary>
    public void PlayBGM() {
        if (Data_Game.instance.SoundOn == 0)
        {
            return;
        }
        if (sceneType == SCENE_TYPE.GAME) {
            if(GlobalUnloadData.firstLoadScene == false) {
                bgmMaxVolume = gameBgmAudioSource.volume;
                gameBgmAudioSource.volume = 0;
                bgmSmoothLoundOn = true;
            }
            gameBgmAudioSource.Play();
        }
        else if (sceneType == SCENE_TYPE.SHOP) {
            shopBgmAudioSource.Play();
        }
    }

    /// <summary>
    /// Unlike the other music methods, this one does not check the sound setting.
    /// </summary>
    public void StopBGM() {
        if (sceneType == SCENE_TYPE.GAME) {
            if(gameBgmAudioSource.isPlaying) {
                gameBgmAudioSource.Stop();
            }
        }
        else if (sceneType == SCENE_TYPE.SHOP) {
            if(shopBgmAudioSource.isPlaying) {
                shopBgmAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Resets the road-dot sequence so the next hit plays the first clip again.
    /// </summary>
    public void StartMoving() {
        curRoadDotIndex = 0;
    }
}
