// Stand-in for UnityEngine.Events (Unity's engine is not available here): the UnityAction delegates
// and UnityEvent with run-time listeners, called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Run-time listeners are not serialized, so a cloned event starts without them (the clone
        // is made without constructors, hence the lazy list).
        [NonCopied] List<Delegate> m_Calls;

        List<Delegate> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<Delegate>()); }
        }

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                Calls.Add(call);
            }
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        /// <summary>Each listener in order, over a copy; one listener's exception does not stop the rest.</summary>
        internal void Each<T>(Action<T> call) where T : Delegate
        {
            foreach (Delegate d in Calls.ToArray())
            {
                try
                {
                    call((T)d);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            Each<UnityAction>(a => a());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            Each<UnityAction<T0>>(a => a(arg0));
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            Each<UnityAction<T0, T1>>(a => a(arg0, arg1));
        }
    }
}
