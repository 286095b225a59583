// Stand-in for Unity's UnityEvent (UnityEngine.Events): just what the game's scripts call.
// A persistent listener is the inspector wiring: a target and a method name, with an optional fixed argument.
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
        private readonly List<(Object Target, string Method, object Argument)> _persistent = new();
        private protected Delegate _calls;

        public void RemoveAllListeners() => _calls = null;

        internal void AddPersistent(Object target, string method, object argument)
        {
            _persistent.Add((target, method, argument));
        }

        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (target, method, argument) in _persistent)
                copy._persistent.Add((map.TryGetValue(target, out var mapped) ? mapped : target, method, argument));
            return copy;
        }

        private protected void CallPersistent(object[] args)
        {
            // Every stored persistent call runs. There is no call state here, whereas in Unity a
            // persistent listener can be set to Off or Runtime Only in the inspector.
            foreach (var (target, method, argument) in _persistent.ToArray())
            {
                if (target == null)
                    continue;
                var values = argument is null ? args : new[] { argument };
                var m = Host.Method(target.GetType(), method, values.Length);
                if (m is null)
                {
                    m = Host.Method(target.GetType(), method, 0);
                    values = null;
                }
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _calls = Delegate.Combine(_calls, call);
        public void RemoveListener(UnityAction call) => _calls = Delegate.RemoveAll(_calls, call);
        public void Invoke()
        {
            CallPersistent(Array.Empty<object>());
            (_calls as UnityAction)?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _calls = Delegate.Combine(_calls, call);
        public void RemoveListener(UnityAction<T0> call) => _calls = Delegate.RemoveAll(_calls, call);
        public void Invoke(T0 arg0)
        {
            CallPersistent(new object[] { arg0 });
            (_calls as UnityAction<T0>)?.Invoke(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => _calls = Delegate.Combine(_calls, call);
        public void RemoveListener(UnityAction<T0, T1> call) => _calls = Delegate.RemoveAll(_calls, call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            CallPersistent(new object[] { arg0, arg1 });
            (_calls as UnityAction<T0, T1>)?.Invoke(arg0, arg1);
        }
    }
}
