// Stand-in for Unity's engine: transforms (Transform, RectTransform, Space).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Transform parent => parentField;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles => lr.eulerAngles;
        public Vector3 position
        {
            get => parentField == null ? lp : parentField.TransformPoint(lp);
            set => lp = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? lr : Quaternion.Mul(parentField.rotation, lr);
            set => lr = parentField == null ? value : Quaternion.Mul(Quaternion.Inverse(parentField.rotation), value);
        }
        internal Vector3 lossyScale => parentField == null ? ls : Vector3.Scale(parentField.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;

        internal Vector3 TransformPoint(Vector3 p)
        {
            var q = lp + lr * Vector3.Scale(ls, p);
            return parentField == null ? q : parentField.TransformPoint(q);
        }
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentField != null) p = parentField.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (p - lp), ls);
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var seg in n.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == seg);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var a = p; a != null; a = a.parentField) if (a == this) return;
            var g = gameObject;
            bool was = g.Live;
            var wp = position; var wr = rotation; var wsc = lossyScale;
            Attach(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                ls = p == null ? wsc : Div(wsc, p.lossyScale);
            }
            if (p != null && p.gameObject.isAsset) MarkAsset(g);
            if (was && !g.Live) g.Deactivate(); else if (!was && g.Live) g.Activate();
        }
        internal void Attach(Transform p)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }
        static void MarkAsset(GameObject g)
        {
            g.isAsset = true;
            foreach (var c in g.transform.children) MarkAsset(c.gameObject);
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
        public void Rotate(float xAngle, float yAngle, float zAngle) => lr = Quaternion.Mul(lr, Quaternion.Euler(xAngle, yAngle, zAngle));
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }
    }

    // UI transform: anchoredPosition is localPosition's x/y; rect comes from sizeDelta around the pivot.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector2 sizeDelta { get; internal set; } = new Vector2(100, 100);
        public Vector2 pivot { get; internal set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Anchors play no part here, whereas in Unity the rect also grows by the parent's size
        /// along any axis where the anchors are apart.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
