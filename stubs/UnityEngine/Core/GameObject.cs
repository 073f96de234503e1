// Stand-in for the Unity engine's GameObject (not Unity's code): name, tag, layer, activation, components
// (AddComponent honouring RequireComponent, GetComponent* lookups) and the SendMessage family.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true, m_DontDestroy, m_IsAsset;
        [NonSerialized] private string m_Name;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rectTransform)
        {
            m_Name = name;
            m_Components.Add(Engine.CreateComponent(rectTransform ? typeof(RectTransform) : typeof(Transform), this));
            Engine.Objects.Add(this);
        }

        internal override string GetName() => m_Name ?? "";
        internal override void SetName(string value) => m_Name = value;
        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// There is no range check here, unlike Unity, which logs an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;

        /// <summary>Active with all its parents; false for assets (prefabs), which are in no scene.</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (var go = this; ; go = go.transform.m_Parent.m_GameObject)
                {
                    if (!go.m_ActiveSelf || go.m_Destroyed) return false;
                    if (go.transform.m_Parent is null) return !go.m_IsAsset;
                }
            }
        }

        internal GameObject Root => transform.root.gameObject;
        internal bool IsAsset => Root.m_IsAsset;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        /// <summary>
        /// This only compares the strings, whereas Unity also reports an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Components named by RequireComponent are added first when missing (a BoxCollider for Collider);
        /// the new component is awakened at once when its object is active (not while a scene is being built).</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError($"AddComponent asking for invalid type {componentType}");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return componentType == typeof(RectTransform) ? MakeRectTransform() : null;
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var f in require.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.GetValue(require) is Type required && GetComponent(required) == null)
                    {
                        AddComponent(required == typeof(Collider) ? typeof(BoxCollider) : required);
                    }
                }
            }
            var component = Engine.CreateComponent(componentType, this);
            m_Components.Add(component);
            Engine.RefreshComponent(component);
            return component;
        }

        /// <summary>Swaps the plain Transform for a RectTransform, keeping its place, values and children.</summary>
        internal RectTransform MakeRectTransform()
        {
            var old = transform;
            if (old is RectTransform rect) return rect;
            rect = (RectTransform)Engine.CreateComponent(typeof(RectTransform), this);
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            rect.m_Children.AddRange(old.m_Children);
            foreach (var child in rect.m_Children) child.m_Parent = rect;
            m_Components[0] = rect;
            old.m_Destroyed = true;
            return rect;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.Find(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        public T[] GetComponents<T>() => Collect<T>(typeof(T), false, 0, false);
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => First(Collect<Component>(type, includeInactive, 1, true));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(typeof(T), includeInactive, 1, false);
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => First(Collect<Component>(type, includeInactive, -1, true));
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Collect<T>(typeof(T), includeInactive, -1, false);
        private static Component First(Component[] found) => found.Length > 0 ? found[0] : null;

        /// <summary>Components of a type on this object (direction 0), down its children depth first (1) or up its parents
        /// (-1); objects not active in the hierarchy are skipped unless includeInactive.</summary>
        private T[] Collect<T>(Type type, bool includeInactive, int direction, bool firstOnly)
        {
            var found = new List<T>();
            var stack = new Stack<Transform>();
            stack.Push(transform);
            while (stack.Count > 0)
            {
                var go = stack.Pop().gameObject;
                bool visible = direction == 0 || includeInactive || go.activeInHierarchy;
                if (!visible && direction > 0) continue;
                for (int i = 0; visible && i < go.m_Components.Count; i++)
                {
                    var c = go.m_Components[i];
                    if (!type.IsInstanceOfType(c) || c.m_Destroyed) continue;
                    found.Add((T)(object)c);
                    if (firstOnly) return found.ToArray();
                }
                var children = go.transform.m_Children;
                for (int i = children.Count - 1; direction > 0 && i >= 0; i--) stack.Push(children[i]);
                if (direction < 0 && go.transform.m_Parent != null) stack.Push(go.transform.m_Parent);
            }
            return found.ToArray();
        }

        /// <summary>
        /// The options argument is not passed on, so a missing receiver goes unreported, unlike
        /// Unity, where RequireReceiver logs an error.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Engine.SendMessage(this, methodName, value, -1);

        /// <summary>
        /// As with SendMessageUpwards, options is ignored here.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Engine.SendMessage(this, methodName, parameter, 1);
    }
}
