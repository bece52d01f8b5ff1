// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (names, ids,
// destruction, Instantiate as a clone, the find functions). A destroyed object compares equal to
// null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        [NonSerialized] internal int instanceId = ++nextInstanceId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = string.Empty;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value;
                else objectName = value ?? string.Empty;
            }
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null);
            bool yNull = ReferenceEquals(y, null);
            if (xNull && yNull) return true;
            if (yNull) return x.destroyed;
            if (xNull) return y.destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- destruction ----

        /// <summary>Destroys the object at the end of the current frame (or t seconds later).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineDriver.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineDriver.DestroyNow(obj);
        }

        /// <summary>
        /// The body is empty here, whereas Unity moves the object's root into a scene that survives
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- instantiation ----

        /// <summary>A clone at the scene's root, where the original stands in the world; a
        /// prefab's clone enters the scene and gets its messages.</summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null) sourceObject = sourceComponent.gameObject;
            if (sourceObject == null)
            {
                // An asset (sprite, material, ...): a copy of its state under a new id.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(sourceObject, map);
            clone.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            // Placed before its messages, so Awake sees where it stands.
            Transform source = sourceObject.transform, t = clone.transform;
            t.position = source.position;
            t.rotation = source.rotation;
            t.localScale = source.lossyScale;
            EngineDriver.Register(clone);
            EngineDriver.RefreshActive(clone);
            return sourceComponent != null ? map[sourceComponent] : clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // The new objects of a clone are made without messages: they are sent once the whole
        // hierarchy stands and its fields are copied.
        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = GameObject.CreateDetached(source.name, source.transform is RectTransform);
            copy.tagName = source.tagName;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.placeholder = source.placeholder;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectRef = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies what the engine's serializer would copy: for the project's types the serialized
        /// fields (public or [SerializeField], not [NonSerialized]); for the engine's own types
        /// every field not marked [NonSerialized]. References into the cloned hierarchy point to
        /// the clones; events come without their runtime listeners.
        /// </summary>
        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                bool engineType = IsEngineType(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (NotSerialized(f) || f.IsInitOnly) continue;
                    if (!engineType && !IsSerializedField(f)) continue;
                    // Unity also copies an event's persistent (Inspector-set) listeners into the
                    // clone; here the clone always gets a new event with no listeners of either
                    // kind.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        // Runtime listeners are not serialized: the clone gets an empty event.
                        object e = f.GetValue(source);
                        f.SetValue(target, e == null ? null : Activator.CreateInstance(e.GetType(), true));
                        continue;
                    }
                    if (!engineType && !IsSerializableType(f.FieldType)) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map, engineType));
                }
            }
        }

        internal static bool IsEngineType(Type type)
        {
            return type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        private static bool NotSerialized(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false); }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || NotSerialized(f)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested collections such as int[][] or List<List<int>> pass here, whereas Unity's
            // serializer skips them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (IsEngineType(t) && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            // A null field of a [Serializable] project class stays null here, whereas Unity's
            // serializer gives the clone a new default instance.
            if (value == null) return null;
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map != null && map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, engineType));
                return list;
            }
            // Engine classes such as AnimationCurve keep the same reference here, whereas Unity
            // serializes them by value, so a clone gets its own copy.
            if (t.IsValueType || engineType || IsEngineType(t)) return value;
            // A [Serializable] class of the project is stored inline, so the clone gets its own copy.
            object inner = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (IsSerializedField(f) && IsSerializableType(f.FieldType)) f.SetValue(inner, CopyValue(f.GetValue(value), map, false));
            }
            return inner;
        }

        // ---- finding ----

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (GameObject go in EngineDriver.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
            return result;
        }
    }
}
