// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal static GameObject Adding;

        private readonly GameObject _gameObject = Adding;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public bool CompareTag(string t) => _gameObject.CompareTag(t);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        internal void Forget()
        {
            if (this is Behaviour b)
            {
                Behaviour.All.Remove(b);
                Coroutine.StopAll(b);
            }
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal static readonly List<Behaviour> All = new();
        private static readonly Dictionary<Type, int> _orders = new();

        [SerializeField]
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _on;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                Sync();
            }
        }

        public bool isActiveAndEnabled => _on;

        internal void Send(string message) => Host.Call(this, message);

        internal void Sync()
        {
            if (Host.Building || _destroyed)
                return;
            if (!_awoken && gameObject.Live)
            {
                _awoken = true;
                Send("Awake");
            }
            bool on = _enabled && gameObject.Live;
            if (on != _on)
            {
                _on = on;
                Send(on ? "OnEnable" : "OnDisable");
            }
            if (!gameObject.Live)
                Coroutine.StopAll(this);
        }

        /// <summary>
        /// The enabled behaviours of the scene, by [DefaultExecutionOrder] and then creation order.
        /// </summary>
        internal static List<Behaviour> Running() => ByOrder(All.Where(b => b._on));

        /// <summary>
        /// OrderBy is stable, so equal orders keep creation order here; Unity gives no fixed order
        /// among scripts with equal execution order.
        /// </summary>
        internal static List<Behaviour> ByOrder(IEnumerable<Behaviour> behaviours) => behaviours.OrderBy(b => Order(b.GetType())).ToList();

        private static int Order(Type type)
        {
            if (!_orders.TryGetValue(type, out var order))
                _orders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return order;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// On an inactive object this returns null without a message; Unity also starts nothing
        /// there, but it logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => gameObject.activeInHierarchy ? new Coroutine(this, routine) : null;

        public void StopAllCoroutines() => Coroutine.StopAll(this);
    }
}
