/*
 * A serializable pair, set up in the inspector, that picks one UI input action by enum and exposes
 * an event for it. GetAction resolves the action from GlobalInput on every call rather than
 * caching it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace Assets.sources.@global.input.ui
{
    public enum UIEventType
    {
        Submit,
        Cancel,
        Pause
    }

    [Serializable]
    public class UIActionEventPairMeta : IActionEventPairMeta
    {
        [SerializeField] private UIEventType _eventType;

        [SerializeField]
        protected UnityEvent<UnityEngine.Object, InputAction.CallbackContext> _onPerformed;
        public UnityEvent<UnityEngine.Object, InputAction.CallbackContext> OnPerformed => _onPerformed;

        public InputAction GetAction()
        {
            switch (_eventType)
            {
                case UIEventType.Submit: return GlobalInput.InputUI.submit.ToInputAction();
                case UIEventType.Cancel: return GlobalInput.InputUI.cancel.ToInputAction();
                // Pause is looked up by its "UI/Pause" path in the actions asset instead of being
                // converted like Submit and Cancel.
                case UIEventType.Pause: return GlobalInput.InputUI.actionsAsset.FindAction("UI/Pause");
                // Reached for any value outside the three cases, such as a newly added member or
                // an out-of-range serialized integer.
                default: throw new NotSupportedException($"{_eventType} Not implemented!");
            }
        }
    }
}
