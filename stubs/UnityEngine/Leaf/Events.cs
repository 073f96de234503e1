// Stand-in for the Unity engine's UnityEvent (not Unity's code): persistent calls (a target object and a method
// name, serialized, so copies made by Instantiate call the copies) run first, then listeners added at run time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call set up as in the inspector: method methodName (any visibility) of target.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Removes the listeners added at run time (persistent calls stay, as in Unity).</summary>
        public abstract void RemoveAllListeners();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>
        /// Calls each persistent call whose target is alive: its method without parameters (a missing method is logged
        /// as an error and skipped).
        /// </summary>
        protected void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName))
                {
                    continue;
                }
                var method = Find(call.target.GetType(), call.methodName);
                if (method == null)
                {
                    Debug.LogError($"UnityEvent: no method {call.methodName} on {call.target.GetType().Name}");
                    continue;
                }
                try
                {
                    method.Invoke(call.target, null);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == 0)
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        private List<UnityAction> Listeners => _listeners ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Listeners.Add(call);
        public override void RemoveAllListeners() => Listeners.Clear();

        public void Invoke()
        {
            InvokePersistent();
            foreach (var listener in Listeners.ToArray())
            {
                listener();
            }
        }
    }
}
