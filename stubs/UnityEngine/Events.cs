// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): called members only.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Calls its persistent listeners (those a scene would hold), then the listeners added in
    /// code, in the order they were added. As in Unity, Instantiate copies the persistent ones,
    /// pointed at the copy's objects, and not the ones added in code.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        /// <summary>
        /// Stand-in only, in place of the inspector: call must be a public method without
        /// parameters of a UnityEngine.Object.
        /// </summary>
        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
        }

        /// <summary>Listeners added or removed by a listener take effect from the next Invoke.</summary>
        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                if (call.target)
                    call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes).Invoke(call.target, null);
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }
}
