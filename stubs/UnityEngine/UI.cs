// Stand-in for Unity's UI: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (graphics, images, texts, buttons, mesh effects).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners run in the order they were added; one added or removed during Invoke counts from the next Invoke.
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) calls.Add(call); }
        public void RemoveAllListeners() => calls.Clear();
        internal void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { if (call != null) calls.Add(call); }
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        // Enabled and on an active object.
        public virtual bool IsActive() => enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy;
    }

    public class PointerEventData
    {
        internal PointerEventData() { }
        internal PointerEventData(Vector2 delta) { this.delta = delta; }
        public Vector2 delta { get; internal set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    // The vertices and triangles of a graphic's mesh while its mesh effects modify it.
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        internal VertexHelper() { }

        public int currentVertCount => verts.Count;
        internal void AddVert(UIVertex v) => verts.Add(v);
        internal void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        internal List<UIVertex> Vertices => new List<UIVertex>(verts);

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;

        // One vertex per triangle corner (6 for a rectangle).
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Graphic : UIBehaviour
    {
        Color tint = Color.white;
        Material mat;

        // The vertices of the last rebuild (after the mesh effects), for tests.
        internal List<UIVertex> vertices = new List<UIVertex>();

        public Color color { get => tint; set => tint = value; }
        public Material material { get => mat; set => mat = value; }
        public RectTransform rectTransform => transform as RectTransform;

        // Rebuilds the mesh at once: the rectangle's 4 corners in the graphic's colour, then each mesh effect of the object.
        public virtual void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            PopulateMesh(vh);
            foreach (var effect in GetComponents<BaseMeshEffect>())
                if (!effect.destroyed) effect.ModifyMesh(vh);
            vertices = vh.Vertices;
        }

        internal virtual void PopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : new Rect(-50, -50, 100, 100);
            Color32 c = tint;
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMin, 0), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMax, 0), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMax, 0), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMin, 0), color = c });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class Image : Graphic
    {
        Sprite image;
        float fill = 1f;

        public Sprite sprite { get => image; set => image = value; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        // The rectangle takes the sprite's size.
        public void SetNativeSize()
        {
            if (image == null || rectTransform == null) return;
            rectTransform.sizeDelta = image.size;
        }
    }

    public class Text : Graphic
    {
        string content = "";
        public string text { get => content; set => content = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        bool canInteract = true;

        public bool interactable { get => canInteract; set => canInteract = value; }
        // The target image (as the editor sets it when the component is added: the object's own Image).
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; internal set => click = value; }

        // A tap on the button: its listeners run when it is active and interactable.
        internal bool Press()
        {
            if (!IsActive() || !interactable) return false;
            click.Invoke();
            return true;
        }
    }
}
