// Stand-in for the Unity engine: GameObject, Component and Behaviour. A GameObject holds its
// components (the Transform first), its active flag, tag and layer; component lookups and
// AddComponent work as in the engine, with the placeholder rules of EngineDriver for objects that
// stand for prefabs and scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool activeState;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool placeholder;
        /// <summary>The prefab's values for the component about to be added to this blank (see EngineDriver).</summary>
        [NonSerialized] internal KeyValuePair<Type, System.Text.Json.JsonElement>? layoutEntry;
        /// <summary>A blank that fills a slot of a placeholder's array (see EngineDriver).</summary>
        [NonSerialized] internal bool arraySlot;
        [NonSerialized] internal string tagName = "Untagged";

        /// <summary>
        /// A plain field that accepts any int here; in Unity, layer is a property that takes only 0
        /// to 31 and logs an error for any other value.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            Init(name, false);
            EngineDriver.Register(this);
            EngineDriver.RefreshActive(this);
        }

        private GameObject(string name, bool rect, bool detached)
        {
            Init(name, rect);
        }

        private void Init(string name, bool rect)
        {
            this.name = name;
            isAsset = EngineDriver.creatingAssets;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObjectRef = this;
            components.Add(t);
        }

        /// <summary>A GameObject outside the scene lists, for a clone under construction.</summary>
        internal static GameObject CreateDetached(string name, bool rect)
        {
            return new GameObject(name, rect, true);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return tagName; }
            // Any string is stored here, whereas Unity throws when the tag is not defined in the
            // project's tag list.
            set { tagName = value; }
        }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeState; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineDriver.RefreshActive(this);
        }

        // ---- adding components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && !needed.IsAbstract && GetComponentFast(needed) == null) AddComponent(needed);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransformWithRect();
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (placeholder) EngineDriver.WirePlaceholderFields(c);
            EngineDriver.ComponentAdded(c);
            return c;
        }

        // The engine swaps the Transform for a RectTransform when a UI component arrives.
        private void ReplaceTransformWithRect()
        {
            Transform old = transform;
            RectTransform rect = new RectTransform();
            rect.gameObjectRef = this;
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            rect.parentTransform = old.parentTransform;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children) child.parentTransform = rect;
            List<Transform> siblings = EngineDriver.SiblingList(old);
            int index = siblings.IndexOf(old);
            if (index >= 0) siblings[index] = rect;
            components[0] = rect;
            old.children.Clear();
            old.destroyed = true;
        }

        // ---- looking components up ----

        internal Component GetComponentFast(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = GetComponentFast(type);
            // On a placeholder, a missing concrete component is added and returned; Unity's
            // GetComponent never adds a component and gives null when none is found.
            if (c == null && placeholder && !destroyed && IsConcreteComponent(type)) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T) result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        private Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found, true);
            // When nothing is found, Unity returns null; here a placeholder may add the component
            // to itself instead.
            if (found.Count > 0) return found[0];
            // A placeholder stands for a prefab that would hold the component somewhere below.
            if (placeholder && !destroyed && IsConcreteComponent(type) && (includeInactive || activeInHierarchy || isAsset)) return AddComponent(type);
            return null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)(object)found[i];
            return result;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy && !isAsset) continue;
                Component c = t.gameObject.GetComponentFast(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy && !go.isAsset)) return;
            if (includeInactive || go.activeSelfFlag || go.isAsset)
            {
                foreach (Component c in go.components)
                {
                    if (c.destroyed || !type.IsInstanceOfType(c)) continue;
                    found.Add(c);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in go.transform.children)
            {
                if (!includeInactive && !child.gameObject.activeSelfFlag) continue;
                Collect(child.gameObject, type, includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }

        private static bool IsConcreteComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface;
        }

        // ---- scene search ----

        /// <summary>The active scene object with this name, or at this path ("a/b", "/root/a").</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            bool rooted = name.StartsWith("/", StringComparison.Ordinal);
            foreach (GameObject go in EngineDriver.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentTransform;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!rooted || t.parentTransform == null)) return go;
            }
            return null;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }

        public Transform transform
        {
            get
            {
                if (destroyed && ReferenceEquals(gameObjectRef, null))
                    throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return gameObjectRef.transform;
            }
        }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                EngineDriver.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }
    }
}
