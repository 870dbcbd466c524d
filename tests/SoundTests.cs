/*
 * Tests either boot the whole game or build a lone AudioManager, and they read its private sources
 * by reflection. They check the background-music source's playing state and volume, and the name
 * of the clip last played on the effects source, which stays null until a clip plays.
 */
using System.Reflection;
using UnityEngine;
using UnityStub;
using Xunit;

// Sound: AudioManager's effects and background music on the AudioSource stand-in.
public class SoundTests : GameTest
{
    AudioManager audio;

    /// <summary>
    /// Data_Game is created first so that Data_Game.instance exists for the sound switch the last
    /// test turns off.
    /// </summary>
    void NewAudio()
    {
        new GameObject("Data_Game").AddComponent<Data_Game>();
        audio = Engine.AddSceneComponent<AudioManager>(new GameObject("AudioManager"));
        Engine.Frame(); // Start: instance and the effect table
    }

    T Field<T>(string name) => (T)typeof(AudioManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(audio);
    AudioSource Bgm => Field<AudioSource>("gameBgmAudioSource");
    string LastEffect => Field<AudioSource>("sfxAudioSource").lastPlayed?.name;

    [Fact]
    public void TheHomePageStartsTheMusicAndASwipePlaysTheMovingEffect()
    {
        GameHost.Boot(prefsFile);
        audio = AudioManager.instance;
        Assert.True(Bgm.isPlaying);
        Assert.True(GameHost.StartLevel());
        Assert.True(GameHost.Swipe("right"));
        Assert.Equal("movingAudio", LastEffect);
    }

    [Fact]
    public void TheInSceneLinePausesTheMusicThenResumesIt()
    {
        NewAudio();
        audio.PlayBGM();
        audio.PlaySFX(AudioManager.SFX_TYPE.INSCENE1);
        Assert.Equal("inSceneAudio1", LastEffect);
        Assert.False(Bgm.isPlaying);
        // The music stays paused for the in-scene line and is playing again 1.5 s later.
        Engine.Step(1.5f);
        Assert.True(Bgm.isPlaying);
    }

    [Fact]
    public void DeathStopsTheMusicAndAWinFadesItOut()
    {
        NewAudio();
        audio.PlayBGM();
        audio.PlaySFX(AudioManager.SFX_TYPE.PLAYER_DEAD);
        Assert.Equal("deadAudio", LastEffect);
        Assert.False(Bgm.isPlaying);

        audio.PlayBGM();
        audio.PlaySFX(AudioManager.SFX_TYPE.WIN1);
        Assert.Equal("winAudio1", LastEffect);
        Engine.Step(0.2f);
        // Partway through the fade the volume sits between full and silent; three seconds later it
        // is zero.
        Assert.InRange(Bgm.volume, 0.05f, 0.9f);
        Engine.Step(3f);
        Assert.Equal(0f, Bgm.volume);
    }

    [Fact]
    public void RoadDotClipsPlayInTurnAndNothingPlaysWhileSoundIsOff()
    {
        NewAudio();
        for (int i = 0; i < 10; i++) audio.PlaySFX(AudioManager.SFX_TYPE.HIT_ROAD_DOT);
        Assert.Equal("hitRoadDotAudio8", LastEffect); // nine clips, the tenth dot plays none
        // Starting a move resets the dot sequence to the first clip.
        audio.StartMoving();
        audio.PlaySFX(AudioManager.SFX_TYPE.HIT_ROAD_DOT);
        Assert.Equal("hitRoadDotAudio0", LastEffect);

        // With SoundOn at 0, effects, point effects and pausing are all ignored, so the last
        // effect, the empty point list and the playing music stay unchanged.
        audio.PlayBGM();
        Data_Game.instance.SoundOn = 0;
        audio.PlaySFX(AudioManager.SFX_TYPE.UI_CLICK);
        audio.PlaySFXAtPoint(AudioManager.SFX_TYPE.CANNON_FIRE, Vector3.zero);
        audio.PauseBGM();
        Assert.Equal("hitRoadDotAudio0", LastEffect);
        Assert.Empty(AudioSource.playedAtPoint);
        Assert.True(Bgm.isPlaying);
    }
}
