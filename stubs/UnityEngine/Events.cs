// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): called members only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A list of listeners called in the order they were added. Serializable so that
    /// Instantiate copies it with the component that holds it.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        /// <summary>Listeners added or removed by a listener take effect from the next Invoke.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }
}
