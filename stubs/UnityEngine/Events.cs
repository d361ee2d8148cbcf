// Stand-in for Unity's UnityEngine.Events: listener lists that Invoke calls in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Holds only runtime listeners; Unity events also keep persistent listeners set in the
        /// Inspector, which Invoke calls too.
        /// </summary>
        internal readonly List<Delegate> listeners = new List<Delegate>();


        public void RemoveAllListeners() => listeners.Clear();

        protected void Add(Delegate call) => listeners.Add(call);

        protected void Remove(Delegate call)
        {
            var i = listeners.FindLastIndex(l => l.Equals(call));
            if (i >= 0) listeners.RemoveAt(i);
        }

        protected List<Delegate> Snapshot() => listeners.ToList();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in Snapshot()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Snapshot()) call(arg0);
        }
    }
}
