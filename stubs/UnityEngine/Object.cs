// Stand-in for Unity's Object (UnityEngine): just what the game's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<(Object Target, float At)> _pending = new();

        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject._name : _name;
            set
            {
                if (this is Component c)
                    c.gameObject._name = value;
                else
                    _name = value;
            }
        }

        private static bool IsNull(Object o) => o is null || o._destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0) => _pending.Add((obj, Time.time + t));

        /// <summary>
        /// As in Unity, only a root object (with its children) outlives a scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject)._keep = true;

        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serializer.Instantiate(original, parent);

        /// <summary>
        /// Only components are searched here, so FindObjectsOfType&lt;GameObject&gt; finds nothing
        /// in this stub, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) => GameObject.All
            .Where(g => g._scene && (includeInactive || g.activeInHierarchy)).SelectMany(g => g._components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>(bool includeInactive = false) => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        internal static void DestroyDue()
        {
            for (int i = 0; i < _pending.Count;)
            {
                var (target, at) = _pending[i];
                if (at > Time.time)
                {
                    i++;
                    continue;
                }
                _pending.RemoveAt(i);
                Kill(target);
            }
        }

        internal static void ClearPending() => _pending.Clear();

        /// <summary>
        /// Destroys at once: OnDisable, then OnDestroy on the behaviours that woke, then the object reads as null.
        /// </summary>
        internal static void Kill(Object target)
        {
            if (target._destroyed)
                return;
            if (target is GameObject go)
            {
                go.SetScene(false);
                go.Sync();
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                foreach (var b in all.SelectMany(g => g._components).OfType<Behaviour>().Where(b => b._awoken))
                    b.Send("OnDestroy");
                go.transform.parent?._children.Remove(go.transform);
                foreach (var g in all)
                {
                    GameObject.All.Remove(g);
                    g._components.ForEach(c => c.Forget());
                    g._destroyed = true;
                }
            }
            else if (target is Component c)
            {
                if (c is Behaviour b)
                {
                    b._enabled = false;
                    b.Sync();
                    if (b._awoken)
                        b.Send("OnDestroy");
                }
                c.gameObject._components.Remove(c);
                c.Forget();
            }
            target._destroyed = true;
        }
    }
}
