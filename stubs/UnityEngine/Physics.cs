// Stand-in for Unity's engine: colliders, rigidbodies, raycasts and the trigger/collision messages of each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStub;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        // Unity's values (FreezePositionY is 4, the rotations 16, 32, 64); only the members the scripts name.
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezeAll = 126,
    }

    // A collider is an axis-aligned box: its local box (center, size) turned and scaled by the transform, then boxed again.
    public class Collider : Component
    {
        bool trigger;
        internal bool enabled = true;

        public bool isTrigger { get => trigger; set => trigger = value; }

        // The Rigidbody on this object or the nearest parent that has one.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            var t = transform;
            Vector3 scale = t.lossyScale;
            Quaternion rot = t.rotation;
            Vector3 c = t.position + rot * Vector3.Scale(scale, LocalCenter);
            Vector3 half = Vector3.Abs(Vector3.Scale(scale, LocalSize)) * 0.5f;
            Vector3 ex = Vector3.Abs(rot * new Vector3(half.x, 0, 0)) + Vector3.Abs(rot * new Vector3(0, half.y, 0)) + Vector3.Abs(rot * new Vector3(0, 0, half.z));
            min = c - ex;
            max = c + ex;
        }

        // Enabled, not destroyed, on an active scene object.
        internal bool Working => enabled && !destroyed && gameObject != null && gameObject.Live;
    }

    public class BoxCollider : Collider
    {
        Vector3 boxCenter = Vector3.zero, boxSize = Vector3.one;
        public Vector3 center { get => boxCenter; set => boxCenter = value; }
        public Vector3 size { get => boxSize; set => boxSize = value; }
        internal override Vector3 LocalCenter => boxCenter;
        internal override Vector3 LocalSize => boxSize;
    }

    // Boxed as the unit cube around its object (radius 0.5, height 1 upright).
    public class CapsuleCollider : Collider { }

    // The mesh is unknown here: the object's unit box, scaled by its transform.
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        Vector3 vel;
        bool kinematic, gravity = true, detect = true;
        RigidbodyConstraints frozen;

        public Vector3 velocity { get => vel; set => vel = value; }
        public bool isKinematic { get => kinematic; set => kinematic = value; }
        public bool useGravity { get => gravity; set => gravity = value; }
        public bool detectCollisions { get => detect; set => detect = value; }
        public RigidbodyConstraints constraints { get => frozen; set => frozen = value; }

        // Mass 1: the body leaves the point at explosionForce units per second (upwards when it sits on the point).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            if (kinematic) return;
            Vector3 d = transform.position - explosionPosition;
            if (explosionRadius > 0 && d.magnitude > explosionRadius) return;
            Vector3 dir = d.normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            vel = dir * explosionForce;
        }

        const RigidbodyConstraints FreezePositionY = (RigidbodyConstraints)4;

        internal void Step(float dt)
        {
            if (kinematic || destroyed) return;
            if (gravity) vel = vel + Physics.gravity * dt;
            if ((frozen & RigidbodyConstraints.FreezePositionX) != 0) vel.x = 0;
            if ((frozen & FreezePositionY) != 0) vel.y = 0;
            if ((frozen & RigidbodyConstraints.FreezePositionZ) != 0) vel.z = 0;
            if (vel != Vector3.zero) transform.position = transform.position + vel * dt;
        }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        internal float hitDistance;
        internal Vector3 point, normal;

        public Collider collider => hitCollider;
        public float distance => hitDistance;
        public Transform transform => hitCollider != null ? hitCollider.transform : null;
    }

    public struct ContactPoint
    {
        internal Vector3 contactNormal;

        // Points from the other collider towards the one that receives the message.
        public Vector3 normal => contactNormal;
    }

    // What the receiving object touched: the other collider, its body's object (or the collider's own) and the contact.
    public class Collision
    {
        internal Collider other;
        internal ContactPoint[] points;

        public Collider collider => other;
        public ContactPoint[] contacts => points;
        internal Rigidbody rigidbody => other.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : other.transform;
        public GameObject gameObject => transform.gameObject;
    }

    public static class Physics
    {
        internal static Vector3 gravity = new Vector3(0, -9.81f, 0);

        // Pairs touching after the last step, with whether they met as triggers.
        static readonly Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static Physics() { Engine.Resetting += () => touching.Clear(); }

        static List<Collider> Colliders() =>
            Engine.SceneObjects.Where(g => g.Live).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Working).ToList();

        // The nearest collider on the ray within maxDistance whose object's layer is in layerMask. Triggers count;
        // a box the ray starts inside does not.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.WorldBox(out var min, out var max);
                if (!RayBox(origin, dir, min, max, out float t, out int axis)) continue;
                if (t > maxDistance || t >= best) continue;
                best = t;
                var n = Vector3.zero;
                n[axis] = dir[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { hitCollider = c, hitDistance = t, point = origin + dir * t, normal = n };
            }
            return hitInfo.hitCollider != null;
        }

        // Slab test; t is where the ray enters the box, axis the face it enters through.
        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out int axis)
        {
            enter = float.NegativeInfinity; axis = 0;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axis = i; }
                if (t2 < exit) exit = t2;
            }
            return enter >= 0 && enter <= exit;
        }

        const float Skin = 1e-4f;

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) =>
            amin.x < bmax.x - Skin && bmin.x < amax.x - Skin &&
            amin.y < bmax.y - Skin && bmin.y < amax.y - Skin &&
            amin.z < bmax.z - Skin && bmin.z < amax.z - Skin;

        // Called by the loop after each fixed step: move the bodies, then report pairs that began or stopped touching.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.SceneObjects.Where(g => g.Live).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                rb.Step(dt);

            var cols = Colliders();
            var boxes = new Dictionary<Collider, (Vector3 min, Vector3 max, Rigidbody rb)>();
            foreach (var c in cols)
            {
                var rb = c.attachedRigidbody;
                if (rb != null && !rb.detectCollisions) continue;
                c.WorldBox(out var min, out var max);
                boxes[c] = (min, max, rb);
            }

            // Each collider with a body against every other collider (pairs of two static colliders never meet).
            var now = new Dictionary<(Collider, Collider), bool>();
            var list = boxes.Keys.ToList();
            var moving = list.Where(c => boxes[c].rb != null).ToList();
            foreach (var ca in moving)
                foreach (var cb in list)
                {
                    var a = boxes[ca]; var b = boxes[cb];
                    if (ca == cb || a.rb == b.rb) continue;
                    if (b.rb != null && ca.GetInstanceID() > cb.GetInstanceID()) continue;
                    if (!Overlap(a.min, a.max, b.min, b.max)) continue;
                    var key = Key(ca, cb);
                    now[key] = touching.TryGetValue(key, out bool wasTrigger) ? wasTrigger : ca.isTrigger || cb.isTrigger;
                }

            var ended = touching.Where(p => !now.ContainsKey(p.Key)).ToList();
            var began = now.Where(p => !touching.ContainsKey(p.Key)).ToList();
            touching.Clear();
            foreach (var p in now) touching[p.Key] = p.Value;

            foreach (var p in began) Report(p.Key.Item1, p.Key.Item2, p.Value, true, boxes);
            foreach (var p in ended) Report(p.Key.Item1, p.Key.Item2, p.Value, false, boxes);
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static void Report(Collider a, Collider b, bool trigger, bool begin, Dictionary<Collider, (Vector3 min, Vector3 max, Rigidbody rb)> boxes)
        {
            // A pair whose collider went away (destroyed, disabled, inactive) ends without a message, as in Unity.
            if (!begin && (!a.Working || !b.Working)) return;
            string name = trigger ? (begin ? "OnTriggerEnter" : "OnTriggerExit") : (begin ? "OnCollisionEnter" : "OnCollisionExit");
            if (trigger)
            {
                Send(a, name, b);
                Send(b, name, a);
            }
            else
            {
                Send(a, name, MakeCollision(a, b, boxes));
                Send(b, name, MakeCollision(b, a, boxes));
            }
        }

        static Collision MakeCollision(Collider self, Collider other, Dictionary<Collider, (Vector3 min, Vector3 max, Rigidbody rb)> boxes)
        {
            Vector3 smin, smax, omin, omax;
            if (boxes.TryGetValue(self, out var s)) { smin = s.min; smax = s.max; } else self.WorldBox(out smin, out smax);
            if (boxes.TryGetValue(other, out var o)) { omin = o.min; omax = o.max; } else other.WorldBox(out omin, out omax);
            // The axis of least penetration, pointing from the other box to this one.
            int axis = 0; float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float depth = Math.Min(smax[i], omax[i]) - Math.Max(smin[i], omin[i]);
                if (depth < least) { least = depth; axis = i; }
            }
            var n = Vector3.zero;
            n[axis] = (smin[axis] + smax[axis]) >= (omin[axis] + omax[axis]) ? 1 : -1;
            return new Collision
            {
                other = other,
                points = new[] { new ContactPoint { contactNormal = n } },
            };
        }

        // To every script of the collider's object, and of its body's object when that is another one
        // (disabled scripts too, as Unity does); a missing handler is no error.
        static void Send(Collider to, string name, object arg)
        {
            var targets = new List<GameObject> { to.gameObject };
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (var g in targets)
            {
                if (!g.Live) continue;
                foreach (var m in g.GetComponents<MonoBehaviour>())
                {
                    if (m.destroyed || !g.Live) continue;
                    var mi = Loop.Method(m.GetType(), name, arg.GetType()) ?? Loop.Method(m.GetType(), name, null);
                    if (mi != null) Loop.Run(m, mi, mi.GetParameters().Length == 0 ? null : new[] { arg });
                }
            }
        }
    }
}
