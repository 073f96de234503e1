// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and ScriptableObject (not Unity's code):
// the object a script lives on, enabled state and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetName(value);
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true, m_Awoken;
        [NonSerialized] internal bool m_Running; // OnEnable has run and OnDisable not since

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        /// <summary>What an engine component (not a script) does when it starts or stops running.</summary>
        internal virtual void OnRunning(bool running)
        {
        }
    }

    /// <summary>
    /// Of Unity's coroutine calls, only StartCoroutine(IEnumerator) and StopAllCoroutines exist
    /// here; StopCoroutine, the string overloads and Invoke are absent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> m_Coroutines;
        [NonSerialized] internal bool m_Started, m_Bound;
        [NonSerialized] internal Action m_Update, m_FixedUpdate, m_LateUpdate;

        /// <summary>Runs at once up to its first yield; refused (null) when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject != null && m_GameObject.activeInHierarchy) return Engine.StartCoroutine(this, routine);
            Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
            return null;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines?.ToArray() ?? new Coroutine[0]) Engine.StopCoroutine(co);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Engine.New(type);
            Engine.Call(instance, "Awake");
            Engine.Call(instance, "OnEnable");
            return instance;
        }
    }
}
