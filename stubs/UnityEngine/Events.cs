/*
 * Stand-in for UnityEngine.Events: UnityEvent with zero to two arguments. Listeners are kept in
 * order and invoked; Instantiate copies them, pointing listeners on copied objects at the copies.
 * The inspector's persistent calls are left out.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] protected readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void Add(Delegate d)
        {
            if (d != null) listeners.Add(d);
        }

        protected void Remove(Delegate d)
        {
            int i = listeners.FindLastIndex(l => l.Equals(d));
            if (i >= 0) listeners.RemoveAt(i);
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        /// <summary>
        /// Listeners are copied onto the new object here, unlike Unity, where listeners added with
        /// AddListener are not serialized and are not carried over by Instantiate.
        /// </summary>
        internal void CopyListenersFrom(UnityEventBase other, Func<object, object> map)
        {
            listeners.Clear();
            foreach (Delegate d in other.listeners)
            {
                object target = d.Target == null ? null : map(d.Target);
                if (target != null && !ReferenceEquals(target, d.Target) && !d.Method.IsStatic)
                {
                    listeners.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                }
                else
                {
                    listeners.Add(d);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}
