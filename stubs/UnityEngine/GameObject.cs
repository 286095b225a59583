// Stand-in for Unity's GameObject (UnityEngine): just what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new();

        internal readonly List<Component> _components = new();
        internal bool _activeSelf = true;
        internal bool _scene;
        internal bool _keep;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool scene)
        {
            _name = name;
            _scene = scene;
            All.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool Live => _scene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            if (_scene && !Host.Building)
                Host.Log((value ? "shown " : "hidden ") + name);
            Sync();
        }

        /// <summary>
        /// Any string is compared as it stands, and the tag setter and FindGameObjectWithTag accept
        /// any string too. Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public static GameObject FindGameObjectWithTag(string t) => All.FirstOrDefault(g => g._scene && g.activeInHierarchy && g.tag == t);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component.Adding = this;
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform t)
            {
                if (transform is null)
                    _components.Add(t);
                else
                    transform.MoveTo(t);
                return transform = t;
            }
            _components.Add(c);
            Serializer.Fill(c, 0);
            if (c is Behaviour b)
            {
                Behaviour.All.Add(b);
                b.Sync();
            }
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(_components.OfType<T>());
            foreach (var child in transform._children)
                child.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // This walks up from this object whatever the active state. Unity's
            // GetComponentInParent without includeInactive returns only components on active
            // objects.
            for (var t = transform; t is not null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c is not null)
                    return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so having no receiver is no error here. Unity logs
            // an error when RequireReceiver finds none.
            foreach (var b in _components.OfType<Behaviour>().ToArray())
            {
                var m = Host.Method(b.GetType(), methodName, -1);
                m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null);
            }
        }

        internal void SetScene(bool scene)
        {
            _scene = scene;
            foreach (var child in transform._children)
                child.gameObject.SetScene(scene);
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable through the hierarchy to match the current state.
        /// </summary>
        internal void Sync()
        {
            foreach (var b in _components.OfType<Behaviour>().ToArray())
                b.Sync();
            foreach (var child in transform._children.ToArray())
                child.gameObject.Sync();
        }
    }
}
