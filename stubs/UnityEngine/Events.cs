// Part of the Unity engine stand-in: UnityEvent with 0 to 3 arguments and the UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners are kept; there are no persistent, Inspector-set calls, which
        /// Unity's events also invoke.
        /// </summary>
        internal List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        internal void add(Delegate listener) => listeners.Add(listener);
        /// <summary>
        /// Only the first matching registration is removed here, whereas Unity's RemoveListener
        /// drops every registration of that method on that target.
        /// </summary>
        internal void remove(Delegate listener) => listeners.Remove(listener);
        internal List<Delegate> snapshot() => new List<Delegate>(listeners);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => add(call);
        public void RemoveListener(UnityAction call) => remove(call);
        public void Invoke() { foreach (UnityAction call in snapshot()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => add(call);
        public void RemoveListener(UnityAction<T0> call) => remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in snapshot()) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in snapshot()) call(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> call in snapshot()) call(arg0, arg1, arg2); }
    }
}
