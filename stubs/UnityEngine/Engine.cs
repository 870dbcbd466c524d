// Stand-in for Unity's engine: the host surface (not Unity's API) that host/ and the tests use to drive the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Engine
    {
        internal static event Action Resetting;

        internal static IEnumerable<GameObject> SceneObjects => Loop.objects.Where(g => !g.destroyed && !g.isAsset).ToArray();

        // Forgets every object, prefab, timer and the scene builder; time 0; PlayerPrefs from prefsFile; random seed.
        public static void Reset(string prefsFile = null, int seed = 0)
        {
            foreach (var g in Loop.objects.ToArray()) Loop.DestroyNow(g, false);
            Loop.objects.Clear(); Loop.behaviours.Clear(); Loop.invokes.Clear(); Loop.coroutines.Clear(); Loop.destroys.Clear();
            Loop.prefabs.Clear(); Resources.cache.Clear(); Loop.context.Clear();
            Loop.scene0 = null; Loop.deferred = null; Loop.activeScene = Loop.pendingScene = -1;
            Loop.time = Loop.fixedTime = 0; Loop.frameCount = 0; Loop.inFixed = false;
            Input.touches = new Touch[0];
            SynchronizationContext.SetSynchronizationContext(Loop.context);
            PlayerPrefs.Use(prefsFile ?? Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"));
            UnityEngine.Random.Seed(seed);
            Resetting?.Invoke();
        }

        // Runs frames of 1/60 s until that much time has passed.
        public static void Step(float seconds)
        {
            double end = Loop.time + seconds - 1e-6;
            while (Loop.time < end) Loop.Frame();
        }
        public static void Frame() => Loop.Frame();

        // The touches Input reports during the next frame.
        public static void SetTouches(params Touch[] touches) => Input.touches = touches ?? new Touch[0];

        public static void RegisterScene0(Action builder) => Loop.scene0 = builder;
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) => Loop.prefabs[resourcesPath] = prefab;
        // A GameObject that is an asset: no messages, not found; parent children to it before adding their components.
        public static GameObject NewPrefab(string name) => new GameObject(name, true);
        public static void LoadScene0() => Loop.LoadScene(0);

        public static void RunRuntimeInitializeMethods(Assembly asm)
        {
            SynchronizationContext.SetSynchronizationContext(Loop.context);
            foreach (var t in asm.GetTypes())
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                        try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // Adds a component as a scene would: unset public or [SerializeField] engine-object fields get blank placeholders, then Awake.
        public static T AddSceneComponent<T>(GameObject go) where T : Component
        {
            var c = go.AddRaw(typeof(T));
            for (var t = typeof(T); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var ft = f.FieldType; var v = f.GetValue(c);
                    var el = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    // Unlike a Unity scene, where an unassigned object reference field compares
                    // equal to null, any such field that is null or destroyed here gets a fresh
                    // blank object named after the field.
                    if (typeof(Object).IsAssignableFrom(ft)) { if (!Object.Alive(v as Object)) f.SetValue(c, Blank(ft, f.Name)); }
                    else if (v == null && ft.IsClass && ft.IsSerializable && !ft.IsArray && ft != typeof(string)) f.SetValue(c, Activator.CreateInstance(ft, true));
                    else if (el != null && typeof(Object).IsAssignableFrom(el) && (v == null || ((IList)v).Count == 0))
                    {
                        // Unlike Unity, where an unassigned array or list of objects comes out
                        // empty, a null or empty one here is filled with nine blank objects named
                        // after the field followed by 0 to 8.
                        IList list = ft.IsArray ? Array.CreateInstance(el, 9) : (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < 9; i++) { var b = Blank(el, f.Name + i); if (ft.IsArray) list[i] = b; else list.Add(b); }
                        f.SetValue(c, list);
                    }
                }
            (c as MonoBehaviour)?.Wake();
            return (T)c;
        }
        static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject)) return new GameObject(name);
            if (type.IsAbstract) type = type.Assembly.GetTypes().FirstOrDefault(x => type.IsAssignableFrom(x) && !x.IsAbstract);
            if (type == null) return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                var g = new GameObject(name);
                return typeof(Transform).IsAssignableFrom(type) ? g.transform : g.AddComponent(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // The app hidden or shown, and the app quitting, as the phone reports them.
        public static void ApplicationPause(bool paused) => Loop.Broadcast("OnApplicationPause", paused);
        public static void ApplicationQuit() => Loop.Broadcast("OnApplicationQuit");
    }
}
