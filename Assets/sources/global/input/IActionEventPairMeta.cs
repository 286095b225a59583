/*
 * Contract pairing an input action with an event carrying a sender object and that action's
 * callback context.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Assets.sources.@global.input
{
    public interface IActionEventPairMeta
    {
        InputAction GetAction();
        UnityEvent<Object, InputAction.CallbackContext> OnPerformed { get; }
    }
}
