// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, Find by path, local and world
// position/rotation/scale. A RectTransform's anchoredPosition is its local x/y measured from its anchors' place in the
// parent's rect; its size is sizeDelta plus the part of the parent's size that its anchors span.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        internal virtual void CopyFrom(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale;
            m_Parent = o.m_Parent; m_Children.Clear(); m_Children.AddRange(o.m_Children);
        }

        /// <summary>
        /// hasChanged is a plain flag in this stub: moving, rotating, scaling or reparenting never
        /// sets it. Unity sets it to true on any change to the transform.
        /// </summary>
        public bool hasChanged { get; set; }
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.RemoveRoot(gameObject);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); gameObject.m_IsAsset = p.gameObject.m_IsAsset; gameObject.m_Scene = p.gameObject.m_Scene; }
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.UpdateActivation(gameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        internal virtual Vector3 AnchorOffset => Vector3.zero;
        public Vector3 localPosition { get => m_LocalPosition + AnchorOffset; set => m_LocalPosition = value - AnchorOffset; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(Vector3 t, Space space) { if (space == Space.World) position += t; else position += TransformDirection(t); }
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler, Space space)
        {
            var q = Quaternion.Euler(euler);
            if (space == Space.Self) m_LocalRotation = m_LocalRotation * q; else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        /// <summary>
        /// A root gets 0 here, and SetSiblingIndex below leaves a root where it is. Unity instead
        /// orders the root objects of a scene by sibling index.
        /// </summary>
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            var list = m_Parent.m_Children; list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return this;
            foreach (var c in m_Children.ToArray())
                foreach (var d in c.SelfAndDescendants(includeInactive)) yield return d;
        }
        internal T ChildComponent<T>(bool includeInactive)
        {
            foreach (var t in SelfAndDescendants(includeInactive)) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        internal Component ChildComponent(Type type, bool includeInactive)
        {
            foreach (var t in SelfAndDescendants(includeInactive)) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }
        internal T[] ChildComponents<T>(bool includeInactive)
            => SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        internal T ParentComponent<T>()
        {
            for (var t = this; t != null; t = t.m_Parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        /// <summary>
        /// includeInactive is ignored here, and components of inactive ancestors are always
        /// gathered, whereas Unity leaves them out when it is false.
        /// </summary>
        internal T[] ParentComponents<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = this; t != null; t = t.m_Parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
    }

    public enum Space { World, Self }

    public class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { m_SizeDelta = r.m_SizeDelta; m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_Pivot = r.m_Pivot; }
        }
        public Vector2 anchoredPosition { get => new Vector2(m_LocalPosition.x, m_LocalPosition.y); set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); set { var d = value - offsetMin; m_SizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); } }
        public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); set { var d = value - offsetMax; m_SizeDelta += d; anchoredPosition += Vector2.Scale(d, m_Pivot); } }
        Vector2 Size => m_AnchorMin == m_AnchorMax || !(m_Parent is RectTransform p) ? m_SizeDelta : m_SizeDelta + Vector2.Scale(p.rect.size, m_AnchorMax - m_AnchorMin);
        public Rect rect { get { var s = Size; return new Rect(-s.x * m_Pivot.x, -s.y * m_Pivot.y, s.x, s.y); } }
        internal override Vector3 AnchorOffset
        {
            get
            {
                if (!(m_Parent is RectTransform p)) return Vector3.zero;
                var r = p.rect;
                return new Vector3(r.x + r.width * Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), r.y + r.height * Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y), 0);
            }
        }
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }
        /// <summary>
        /// The size goes straight into sizeDelta. Unity first subtracts the part of the parent's
        /// size that the anchors span, so with stretched anchors the rect here ends up larger than
        /// size.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) m_SizeDelta.x = size; else m_SizeDelta.y = size; }
        /// <summary>
        /// inset is ignored, and the anchors and position stay as they are. Unity moves the anchors
        /// to the chosen parent edge and places the rect inset from it.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) { if (edge == Edge.Left || edge == Edge.Right) m_SizeDelta.x = size; else m_SizeDelta.y = size; }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        /// <summary>
        /// The body is empty because rect and AnchorOffset are computed afresh on every read in
        /// this stub, so there is no cached layout for Unity's forced refresh to update.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
