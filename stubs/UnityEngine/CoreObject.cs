// Stand-in for Unity's engine: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = --lastId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object x, Object y) => Alive(x) || Alive(y) ? ReferenceEquals(x, y) : true;
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => Alive(exists);

        public static Object Instantiate(Object original) => Clone(original, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Loop.destroys.Add((obj, Loop.time + t)); }
        public static void DestroyImmediate(Object obj) => Loop.DestroyNow(obj, true);
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject)?.transform ?? (target as Component)?.transform;
            while (t != null && t.parentField != null) t = t.parentField;
            if (t != null) t.gameObject.dontDestroy = true;
        }

        // Copies a GameObject tree (or a component's object tree); references into the copied tree point at the copies.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object that is neither a GameObject nor a Component is copied with
                // MemberwiseClone, so its list and other reference fields are shared with the
                // original, unlike Unity, which copies its serialized data.
                var o = (Object)original.MemberwiseClone();
                o.id = --lastId; o.destroyed = false; o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            root.transform.lp = placed ? position : src.transform.position;
            root.transform.lr = placed ? rotation : src.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                {
                    if (c is Behaviour b) ((Behaviour)pair.Value).enabledField = b.enabledField;
                    CopyFields(c, pair.Value, map);
                }
            root.Activate();
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tagField = s.tagField, layer = s.layer, activeSelfField = s.activeSelfField };
            var st = s.transform; var gt = g.transform;
            map[s] = g; map[st] = gt;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            if (st is RectTransform rs && gt is RectTransform rg) { rg.sizeDelta = rs.sizeDelta; rg.pivot = rs.pivot; }
            foreach (var c in s.components) if (!(c is Transform) && !c.destroyed) map[c] = g.AddRaw(c.GetType());
            foreach (var ch in st.children) CopyTree(ch.gameObject, map).transform.Attach(gt);
            return g;
        }

        static readonly object Skip = new object();
        // Unity's serialization rules: engine types keep their whole state; game types their public or [SerializeField] fields.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !engine && (f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var v = CopyValue(f.GetValue(from), map, engine);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string or ValueType: return v;
                case Array a:
                    var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, engine); n.SetValue(e == Skip ? a.GetValue(i) : e, i); }
                    return n;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) { var x = CopyValue(e, map, engine); nl.Add(x == Skip ? e : x); }
                    return nl;
            }
            var t = v.GetType();
            if (engine || v is Delegate || !(t.IsSerializable || t.Assembly == typeof(Object).Assembly) || t.Assembly == typeof(object).Assembly) return Skip;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, isAsset, dontDestroy;
        internal string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name; isAsset = asset;
            // Every GameObject gets a RectTransform here, unlike Unity, where a new GameObject
            // gets a plain Transform.
            AddRaw(typeof(RectTransform));
            if (!asset) Loop.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public string tag { get => tagField; set => tagField = value; }
        public bool CompareTag(string tag) => tagField == tag;
        public bool activeSelf => activeSelfField;
        internal bool activeInHierarchy => activeSelfField && !destroyed && (transform.parentField == null || transform.parentField.gameObject.activeInHierarchy);
        internal bool Live => !isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool was = Live;
            activeSelfField = value;
            if (was && !Live) Deactivate(); else if (!was && Live) Activate();
        }

        // Awake/OnEnable for the subtree that is now active; OnDisable (and coroutines stop) for one that is not.
        internal void Activate()
        {
            if (!Live) return;
            foreach (var c in components.ToArray()) (c as MonoBehaviour)?.Wake();
            foreach (var ch in transform.children.ToArray()) ch.gameObject.Activate();
        }
        internal void Deactivate()
        {
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m) { m.Sleep(); Loop.StopCoroutines(m); }
            foreach (var ch in transform.children.ToArray()) ch.gameObject.Deactivate();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            var c = AddRaw(type);
            (c as MonoBehaviour)?.Wake();
            return c;
        }
        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m) Loop.behaviours.Add(m);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }
        internal T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        internal T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var ch in transform.children) ch.gameObject.Collect(list, includeInactive);
        }

        public void SendMessage(string methodName) => Send(methodName, null, false);
        public void SendMessage(string methodName, object value) => Send(methodName, value, true);
        void Send(string methodName, object value, bool hasValue)
        {
            if (!Live) return;
            bool received = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                var mi = (hasValue ? Loop.Method(m.GetType(), methodName, value?.GetType() ?? typeof(object)) : null) ?? Loop.Method(m.GetType(), methodName, null);
                if (mi == null || m.destroyed) continue;
                received = true;
                Loop.Run(m, mi, mi.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var segs = name.TrimStart('/').Split('/');
            foreach (var g in Loop.objects)
            {
                if (!g.Live || g.isAsset) continue;
                var t = g.transform; int i = segs.Length - 1;
                for (; i >= 0 && t != null && t.gameObject.name == segs[i]; i--) t = t.parentField;
                if (i < 0 && (!rooted || t == null)) return g;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here (and an empty array from
        /// FindGameObjectsWithTag), unlike Unity, which throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Loop.objects.FirstOrDefault(g => g.Live && g.tagField == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Loop.objects.Where(g => g.Live && g.tagField == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag => go.tag;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        internal T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour m) { if (value) m.Wake(); else m.Sleep(); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal void Wake()
        {
            if (destroyed || go == null || !go.Live) return;
            if (Loop.deferred != null) { Loop.deferred.Add(this); return; }
            if (!awoken) { awoken = true; Loop.Message(this, "Awake"); }
            if (enabledField && !live && !destroyed && go.Live) { live = true; Loop.Message(this, "OnEnable"); }
        }
        internal void Sleep()
        {
            if (!live) return;
            live = false;
            Loop.Message(this, "OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void Invoke(string methodName, float time) => Loop.invokes.Add(new Loop.Invocation { owner = this, method = methodName, due = Loop.time + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Loop.invokes.Add(new Loop.Invocation { owner = this, method = methodName, due = Loop.time + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var i in Loop.invokes) if (i.owner == this) i.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in Loop.invokes) if (i.owner == this && i.method == methodName) i.cancelled = true; }
        public bool IsInvoking(string methodName) => Loop.invokes.Exists(i => i.owner == this && i.method == methodName && !i.cancelled);
    }
}
