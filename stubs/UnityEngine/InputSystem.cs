// Stand-in for Unity's Input System (package com.unity.inputsystem, UnityEngine.InputSystem): actions read
// from .inputactions JSON and performed when Host.PressKey presses one of their bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> _maps = new List<InputActionMap>();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            foreach (var m in JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray())
            {
                var map = new InputActionMap(m.GetProperty("name").GetString());
                foreach (var a in m.GetProperty("actions").EnumerateArray())
                {
                    map._actions.Add(new InputAction(a.GetProperty("name").GetString()));
                }
                foreach (var b in m.GetProperty("bindings").EnumerateArray())
                {
                    // Each binding's path is added as it stands. Composite entries and their
                    // parts, which Unity joins into one binding, are each kept as a separate path
                    // here.
                    map.FindAction(b.GetProperty("action").GetString())?._paths.Add(b.GetProperty("path").GetString());
                }
                asset._maps.Add(map);
            }
            return asset;
        }

        public InputActionMap FindActionMap(string name) => _maps.FirstOrDefault(m => InputAction.Same(m.name, name));

        /// <summary>
        /// "Map/Action", or an action name looked up in every map.
        /// </summary>
        public InputAction FindAction(string path)
        {
            var slash = path.IndexOf('/');
            return slash < 0
                ? _maps.SelectMany(m => m.actions).FirstOrDefault(a => InputAction.Same(a.name, path))
                : FindActionMap(path.Substring(0, slash))?.FindAction(path.Substring(slash + 1));
        }
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> _actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }

        public IReadOnlyList<InputAction> actions => _actions;

        public InputAction FindAction(string name) => _actions.FirstOrDefault(a => InputAction.Same(a.name, name));

        public void Enable() => _actions.ForEach(a => a.Enable());

        public void Disable() => _actions.ForEach(a => a.Disable());
    }

    public class InputAction
    {
        internal readonly List<string> _paths = new List<string>();

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            if (binding != null)
            {
                _paths.Add(binding);
            }
            Host.InputActions.Add(this);
        }

        public string name { get; }

        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        /// <summary>
        /// The key part of each binding with its first letter upper-cased: "&lt;Keyboard&gt;/a" gives "A".
        /// </summary>
        public string GetBindingDisplayString() => string.Join(" | ", _paths
            .Select(p => p.Substring(p.IndexOf('/') + 1))
            .Select(k => char.ToUpperInvariant(k[0]) + k.Substring(1)));

        internal bool IsBoundTo(string path) => _paths.Any(p => Same(p, path));

        internal void Perform() => performed?.Invoke(new CallbackContext(this));

        internal static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public struct CallbackContext
        {
            internal CallbackContext(InputAction action)
            {
                this.action = action;
            }

            public InputAction action { get; }
        }
    }

    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputAction action => _action;

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference._action = action;
            return reference;
        }

        public InputAction ToInputAction() => _action;
    }

    public class InputSettings
    {
        public enum UpdateMode
        {
            ProcessEventsInDynamicUpdate = 1,
            ProcessEventsInFixedUpdate = 2
        }

        // Only stored: Host.PressKey performs actions at once whatever the mode.
        public UpdateMode updateMode { get; set; } = UpdateMode.ProcessEventsInDynamicUpdate;
    }

    public static class InputSystem
    {
        public static InputSettings settings { get; set; } = new InputSettings();
    }
}
