// Stand-in for UnityEngine.Events: UnityEvent with persistent listeners (set in views, copied by
// Instantiate with their targets remapped) and runtime listeners (AddListener).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public PersistentListenerMode m_Mode;
        public Object m_ObjectArgument;
        public int m_IntArgument;
        public float m_FloatArgument;
        public string m_StringArgument;
        public bool m_BoolArgument;

        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null) return;
            MethodInfo[] methods = m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == m_MethodName).ToArray();
            object[] args;
            MethodInfo method;
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined:
                    method = methods.FirstOrDefault(m => m.GetParameters().Length == eventArgs.Length && (eventArgs.Length == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(eventArgs[0])))
                        ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                    args = method != null && method.GetParameters().Length == 0 ? new object[0] : eventArgs;
                    break;
                case PersistentListenerMode.Void:
                    method = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                    args = new object[0];
                    break;
                default:
                    object arg = m_Mode == PersistentListenerMode.Object ? m_ObjectArgument : m_Mode == PersistentListenerMode.Int ? m_IntArgument
                        : m_Mode == PersistentListenerMode.Float ? m_FloatArgument : m_Mode == PersistentListenerMode.Bool ? (object)m_BoolArgument : m_StringArgument;
                    method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
                    args = new[] { arg };
                    break;
            }
            if (method == null) throw new MissingMethodException(m_Target.GetType().Name, m_MethodName);
            try { method.Invoke(m_Target, args); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToList()) call.Invoke(args);
            foreach (Delegate d in m_Listeners.ToList()) d.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only AddListener is given here, while Unity's UnityEvent also has RemoveListener and
        /// RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
