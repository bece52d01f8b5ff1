// Stand-in for the Unity engine: Transform, RectTransform and RectTransformUtility. The hierarchy is
// real (parent, ordered children, paths); local values are kept and world values are computed
// through the parent chain. A RectTransform keeps its layout values and computes its rect from the
// parent's rect, its anchors, sizeDelta and pivot.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        // ---- local and world values ----

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform != null ? parentTransform.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform != null ? parentTransform.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Vector3 lossyScale
        {
            // Here the world scale is the plain product of the scales up the parent chain, with no
            // rotation applied. Unity's lossyScale also takes rotation into account, so a rotated
            // parent with unequal scale axes gives a different value there.
            get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return parentTransform != null ? parentTransform.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform != null ? parentTransform.InverseTransformPoint(point) : point;
            p = Quaternion.Inverse(m_LocalRotation) * (p - localPosition);
            return new Vector3(SafeDivide(p.x, m_LocalScale.x), SafeDivide(p.y, m_LocalScale.y), SafeDivide(p.z, m_LocalScale.z));
        }

        private static float SafeDivide(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>Rotates about the object's own axes.</summary>
        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform)) return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of '" + name + "' to one of its children.");
                return;
            }
            Vector3 worldPosition = Vector3.zero, worldScale = Vector3.one;
            Quaternion worldRotation = Quaternion.identity;
            if (worldPositionStays)
            {
                worldPosition = position;
                worldRotation = rotation;
                worldScale = lossyScale;
            }
            EngineDriver.SiblingList(this).Remove(this);
            parentTransform = parent;
            EngineDriver.SiblingList(this).Add(this);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = parentTransform != null ? parentTransform.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
                position = worldPosition;
            }
            EngineDriver.RefreshActive(gameObject);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, parent)) return true;
            }
            return false;
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public int GetSiblingIndex() { return EngineDriver.SiblingList(this).IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = EngineDriver.SiblingList(this);
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>
        /// The child at this path ("a/b"), inactive children included. A placeholder (prefab or
        /// marked scene object) answers a part it lacks with a new blank child of that name.
        /// </summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.gameObject.name == part && !child.gameObject.destroyed) { next = child; break; }
                }
                // Unity's Find returns null for a child it lacks. Here a placeholder that is not
                // destroyed creates that child instead, and the lookup goes on from the new child.
                if (next == null && t.gameObject.placeholder && !t.gameObject.destroyed)
                {
                    next = EngineDriver.CreatePlaceholderChild(part, t).transform;
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private float m_PositionZ;

        internal RectTransform() { }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_PositionZ); }
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_PositionZ = value.z; }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        private Rect ParentRect()
        {
            RectTransform p = parentTransform as RectTransform;
            // A RectTransform whose parent is not a RectTransform measures against an empty rect,
            // so its rect is just its sizeDelta and its anchors count for nothing. In Unity a
            // screen-space canvas root is sized to the screen instead. Example: a root with
            // sizeDelta (100, 100) and pivot (0.5, 0.5) has rect x -50, y -50, width 100, height
            // 100.
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        /// <summary>The rect in local space, relative to the pivot.</summary>
        public Rect rect
        {
            get
            {
                Rect p = ParentRect();
                Vector2 size = Vector2.Scale(p.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        // The anchored position is the pivot's offset from the anchors' reference point in the
        // parent rect; localPosition follows from it.
        private Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return p.min + Vector2.Scale(p.size, anchor);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference() + m_AnchoredPosition;
            return new Vector3(p.x, p.y, m_PositionZ);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            m_PositionZ = value.z;
        }
    }

    public static class RectTransformUtility
    {
        // The canvas is drawn in screen space: a screen point is a world point with z = 0.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the call always returns true, since the point is taken
            // straight into the rect's local space. Unity projects through the camera when one is
            // given, and returns false when that ray misses the rect's plane.
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }
    }
}
