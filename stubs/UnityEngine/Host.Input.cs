// Stand-in host calls for the Input System part: press a key by its binding path.
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static partial class Host
    {
        private static List<InputAction> _inputActions;

        // Every InputAction made since the last Reset.
        internal static List<InputAction> InputActions
        {
            get
            {
                HookInputReset();
                return _inputActions;
            }
        }

        /// <summary>
        /// Performs, at once, every enabled action bound to the path, e.g. "&lt;Keyboard&gt;/a".
        /// </summary>
        public static void PressKey(string bindingPath)
        {
            Log("key " + bindingPath);
            foreach (var action in InputActions.ToArray())
            {
                if (action.enabled && action.IsBoundTo(bindingPath))
                {
                    action.Perform();
                }
            }
        }

        internal static void HookInputReset()
        {
            if (_inputActions != null)
            {
                return;
            }
            _inputActions = new List<InputAction>();
            Resetting += () =>
            {
                _inputActions.Clear();
                UnityEngine.InputSystem.InputSystem.settings = new InputSettings();
                EventSystems.EventSystem.current = null;
            };
        }
    }
}
