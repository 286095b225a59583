// Stand-in host (not part of Unity): the calls the example and the tests use to play Unity's part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new();

        internal static bool Building;

        internal static event Action Resetting;

        public static bool LogEnabled { get; set; }

        public static void Log(string text)
        {
            if (LogEnabled)
                Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + text);
        }

        /// <summary>
        /// The build index is the order of registration. The build runs inside the load: Awake and OnEnable come
        /// after it, once every object and field is set.
        /// </summary>
        public static void RegisterScene(string name, Action build) => SceneManager.Scenes.Add((name, build));

        /// <summary>
        /// An object outside the scene, as a prefab asset: no messages, not found, copied in by Instantiate.
        /// Build its children with Prefab too and SetParent them under it.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, false);
            foreach (var type in components)
                go.AddComponent(type);
            return go;
        }

        public static void SetField(object target, string field, object value)
        {
            var t = target.GetType();
            while (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is null)
                t = t.BaseType;
            t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Wires a listener as the inspector does. The method takes the event's arguments or none, or the one
        /// fixed argument when given.
        /// </summary>
        public static void AddPersistentListener(UnityEventBase e, Object target, string method, object argument = null) =>
            e.AddPersistent(target, method, argument);

        public static void Step(float seconds)
        {
            SceneManager.LoadPending();
            Time.Advance(seconds);
            foreach (var b in Behaviour.Running())
            {
                if (b._on && !b._started)
                {
                    b._started = true;
                    b.Send("Start");
                }
            }
            Physics2D.Simulate(Time.deltaTime);
            Each("Update");
            Coroutine.StepAll();
            Each("LateUpdate");
            Object.DestroyDue();
        }

        private static void Each(string message)
        {
            foreach (var b in Behaviour.Running())
            {
                if (b._on && b._started)
                    b.Send(message);
            }
        }

        public static void Run(float seconds, float frame = 1 / 60f)
        {
            for (int i = (int)Math.Round(seconds / frame); i > 0; i--)
                Step(frame);
        }

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var go in GameObject.All)
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            GameObject.All.Clear();
            Behaviour.All.Clear();
            Coroutine.Clear();
            Object.ClearPending();
            SceneManager.Reset();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Building = false;
        }

        /// <summary>
        /// The named method, public or private, on the type or a base class: count parameters, or at most one
        /// when count is -1. Null when there is none.
        /// </summary>
        internal static MethodInfo Method(Type type, string name, int count)
        {
            if (!_methods.TryGetValue((type, name, count), out var m))
            {
                for (var t = type; m is null && t is not null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && (count < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == count));
                }
                _methods[(type, name, count)] = m;
            }
            return m;
        }

        internal static void Call(object target, string message)
        {
            Method(target.GetType(), message, 0)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
