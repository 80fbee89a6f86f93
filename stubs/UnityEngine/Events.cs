// Stand-in for Unity's events (UnityEngine.Events). A copied event keeps its listeners, pointed at
// the copies of the objects they were bound to, as persistent listeners are on Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneFor(Dictionary<object, object> map);

        internal static List<TDelegate> Remap<TDelegate>(List<TDelegate> listeners, Dictionary<object, object> map) where TDelegate : Delegate
        {
            var copy = new List<TDelegate>();
            foreach (TDelegate listener in listeners)
                copy.Add(listener.Target != null && map.TryGetValue(listener.Target, out object target)
                    ? (TDelegate)Delegate.CreateDelegate(typeof(TDelegate), target, listener.Method)
                    : listener);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        /// <summary>
        /// List.Remove drops only the first matching entry. Unity removes every runtime call with
        /// the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
                listener();
        }

        /// <summary>
        /// The copy keeps listeners added with AddListener. In Unity those are not serialized, so
        /// an instantiated copy loses them and keeps only persistent listeners.
        /// </summary>
        internal override UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            copy._listeners = Remap(_listeners, map);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
                listener(arg0);
        }

        internal override UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType(), true);
            copy._listeners = Remap(_listeners, map);
            return copy;
        }
    }
}
