// Stand-in for the Unity engine's UnityEvent (not Unity's code): persistent calls (a target object and a method
// name, serialized, so copies made by Instantiate call the copies) run first, then listeners added at run time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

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

        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].methodName;

        /// <summary>Removes the listeners added at run time (persistent calls stay, as in Unity).</summary>
        public abstract void RemoveAllListeners();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>
        /// Calls each persistent call whose target is alive: a method taking one parameter that fits the argument
        /// gets it, else a method without parameters is called (a missing method is logged as an error and skipped).
        /// </summary>
        protected void InvokePersistent(object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName))
                {
                    continue;
                }
                var method = Find(call.target.GetType(), call.methodName, args);
                if (method == null)
                {
                    Debug.LogError($"UnityEvent: no method {call.methodName} on {call.target.GetType().Name}");
                    continue;
                }
                try
                {
                    method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo Find(Type type, string name, object[] args)
        {
            MethodInfo withoutParameters = null;
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name)
                    {
                        continue;
                    }
                    var parameters = method.GetParameters();
                    if (parameters.Length == 0)
                    {
                        withoutParameters ??= method;
                    }
                    else if (parameters.Length == args.Length && args.Length == 1 &&
                             (args[0] == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(args[0])))
                    {
                        return method;
                    }
                }
            }
            return withoutParameters;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        private List<UnityAction> Listeners => _listeners ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);
        public override void RemoveAllListeners() => Listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var listener in Listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        private List<UnityAction<T0>> Listeners => _listeners ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Listeners.Remove(call);
        public override void RemoveAllListeners() => Listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var listener in Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
