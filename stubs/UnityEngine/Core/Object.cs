// Stand-in for the Unity engine's Object (not Unity's code): names, a destroyed object comparing equal to null,
// Instantiate (a copy of a whole hierarchy made the way Unity's serializer copies fields), Destroy,
// DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private int m_Id;
        [NonSerialized] private string m_Name;
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name ?? "";
        internal virtual void SetName(string value) => m_Name = value;
        /// <summary>
        /// Ids come from one counter on the first call, unlike Unity, which gives each object its
        /// id when it is created.
        /// </summary>
        public int GetInstanceID() => m_Id != 0 ? m_Id : (m_Id = ++s_NextId);
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override int GetHashCode() => GetInstanceID();

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_Destroyed, yNull = (object)y == null || y.m_Destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => (object)exists != null && !exists.m_Destroyed;

        /// <summary>Without a parent the copy keeps the original's world position and rotation.</summary>
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, true, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Clone(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>Takes effect at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.Root.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object FindObjectOfType(Type type, bool includeInactive = false)
        {
            var all = Engine.FindAll(type, includeInactive, true);
            return all.Count > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            Engine.FindAll(typeof(T), includeInactive, false).ConvertAll(o => (T)o).ToArray();
    }

    /// <summary>Instantiate's copy: new objects of the same types, serialized fields copied, references into the copied
    /// hierarchy pointing at the copies.</summary>
    internal static class Cloner
    {
        private static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            // An Object that is neither a GameObject nor a Component, such as a ScriptableObject,
            // fails at this cast, unlike Unity, which copies such objects too.
            var source = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            var root = CopyObject(source, null, map, pairs);
            foreach (var (src, dst) in pairs)
            {
                if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
                CopyFields(src, dst, src.GetType(), map, 0, true);
            }
            root.name = source.name + "(Clone)";
            var t = root.transform;
            if (parent == null || worldStays)
            {
                t.m_LocalPosition = source.transform.position;
                t.m_LocalRotation = source.transform.rotation;
                t.m_LocalScale = source.transform.lossyScale;
            }
            if (parent != null) t.Attach(parent, worldStays);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            Engine.Refresh(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyObject(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var d = Engine.CreateComponent(c.GetType(), go);
                go.m_Components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null)
            {
                go.transform.m_Parent = parent.transform;
                parent.transform.m_Children.Add(go.transform);
            }
            foreach (var child in src.transform.m_Children) CopyObject(child.gameObject, go, map, pairs);
            return go;
        }

        /// <summary>Fields Unity serializes: public or [SerializeField], not static, [NonSerialized], readonly or delegates.
        /// The stand-in's own engine components keep their state in plain fields, so all of theirs are taken.</summary>
        private static FieldInfo[] Fields(Type type, bool component)
        {
            if (s_Fields.TryGetValue((type, component), out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !Engine.IsEngineBase(t); t = t.BaseType)
            {
                bool all = component && IsStandIn(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
                        (all || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        list.Add(f);
                    }
                }
            }
            return s_Fields[(type, component)] = list.ToArray();
        }

        private static bool IsStandIn(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        private static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth, bool component)
        {
            foreach (var f in Fields(type, component)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        /// <summary>Object references remapped; arrays and lists element by element; [Serializable] plain classes and structs
        /// deep-copied; anything else as is.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 10 || type.IsValueType && IsStandIn(type)) return value;
            if (value is Array array && array.Rank == 1)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) result.Add(CopyValue(item, map, depth + 1));
                return result;
            }
            bool system = type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal);
            if (!system && (type.IsDefined(typeof(SerializableAttribute), false) || IsStandIn(type)) && !typeof(Delegate).IsAssignableFrom(type))
            {
                var result = type.IsValueType ? value : Engine.New(type); // a struct's value is already a fresh box
                CopyFields(value, result, type, map, depth + 1, false);
                return result;
            }
            // Types Unity does not serialize reach here, such as a Dictionary, a class without
            // [Serializable] or a multi-dimensional array, and the copy shares the same instance,
            // whereas Unity leaves the copy's field as the constructor set it.
            return value;
        }
    }
}
