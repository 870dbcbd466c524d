// Stand-in for Unity's engine: renderers, materials, camera, canvas, audio, animator, particles, sprites and render settings (nothing is drawn or heard; each keeps its state).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        int queue = 2000;

        internal Material() { name = "Default-Material"; }

        public int renderQueue { get => queue; set => queue = value; }
        public void SetFloat(string name, float value) => floats[name] = value;
        internal float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        int order;

        public int sortingOrder { get => order; set => order = value; }
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            internal set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }

    public class Camera : Behaviour
    {
        float size = 5f, near = 0.3f;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main =>
            UnityStub.Engine.SceneObjects.Where(g => g.Live && g.CompareTag("MainCamera"))
                .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);

        public float orthographicSize { get => size; set => size = value; }
        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
        public float nearClipPlane { get => near; set => near = value; }

        // Orthographic: the screen's centre is the camera's position; z is the distance along the camera's forward.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var t = transform;
            float h = size * 2f, w = h * aspect;
            float sx = (position.x / Math.Max(1, Screen.width) - 0.5f) * w;
            float sy = (position.y / Math.Max(1, Screen.height) - 0.5f) * h;
            var rot = t.rotation;
            return t.position + rot * new Vector3(sx, sy, position.z);
        }
    }

    public class Canvas : Behaviour
    {
        bool over;
        int order;
        public bool overrideSorting { get => over; set => over = value; }
        public int sortingOrder { get => order; set => order = value; }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioListener : Behaviour { }

    // Playing has no end here (no clip lengths): a played source plays until Pause or Stop.
    public class AudioSource : Behaviour
    {
        float vol = 1f;
        bool playing, paused;
        internal AudioClip clip;
        internal AudioClip lastPlayed;
        internal static readonly List<(AudioClip clip, Vector3 position)> playedAtPoint = new List<(AudioClip, Vector3)>();

        static AudioSource() { UnityStub.Engine.Resetting += () => playedAtPoint.Clear(); }

        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying => playing;

        public void Play() { playing = true; paused = false; lastPlayed = clip; }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void UnPause() { if (paused) { playing = true; paused = false; } }
        public void Stop() { playing = false; paused = false; }
        public void PlayOneShot(AudioClip clip) { if (clip != null) lastPlayed = clip; }
        /// <summary>
        /// This stub only records the call in playedAtPoint, while Unity creates a temporary
        /// GameObject with an AudioSource that plays the clip and is then destroyed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) playedAtPoint.Add((clip, position)); }
    }

    public class Animator : Behaviour
    {
        float animSpeed = 1f;
        internal string state = "";
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get => animSpeed; set => animSpeed = value; }
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>
        /// Layer and normalizedTime are ignored and only the name is kept, while Unity plays the
        /// state on the given layer from that point.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        internal bool isPlaying;

        // As in Unity, the child systems play and stop with it.
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
    }

    public class Sprite : Object
    {
        internal Vector2 size = new Vector2(100, 100);
        internal Sprite() { }
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; } = (Rendering.AmbientMode)0;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        // Unity's value; Skybox (0), the default, is not named by the scripts.
        Flat = 3,
    }
}
