// Stand-in for UnityEngine.Events' UnityEvent and UnityAction: persistent (inspector-wired) calls by reflection, then runtime listeners (headless engine for this project).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // One inspector-wired call: a method of the target by name, with an optional fixed argument.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Host side (not Unity): wires a call as the inspector would.
        public void AddPersistentListener(Object target, string methodName, object arg = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = arg });
        }

        // The event's own argument goes to a one-parameter method that has no fixed argument.
        protected void InvokePersistent(object eventArg)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                MethodInfo m = Engine.FindMethod(call.target.GetType(), call.methodName);
                object[] args = m.GetParameters().Length == 0 ? null : new[] { call.argument ?? eventArg };
                m.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
