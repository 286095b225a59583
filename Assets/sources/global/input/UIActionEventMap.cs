/*
 * Subscribes each serialized pair's action on enable and unsubscribes the same handlers on
 * disable.
 */
using System;
using Assets.sources.@global.input.ui;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Assets.sources.@global.input
{
    /// <summary>
    /// While enabled, performing a pair's action invokes that pair's OnPerformed with this component.
    /// </summary>
    public class UIActionEventMap : MonoBehaviour
    {
        [SerializeField] private UIActionEventPairMeta[] _pairs;

        /// <summary>
        /// Holds one delegate per pair at the same index, so OnDisable removes the very delegates
        /// it added; a new lambda there would not match them.
        /// </summary>
        private Action<InputAction.CallbackContext>[] _handlers;

        private void OnEnable()
        {
            _handlers = new Action<InputAction.CallbackContext>[_pairs.Length];
            for (int i = 0; i < _pairs.Length; i++)
            {
                var pair = _pairs[i];
                // The loop-local pair is captured, so each handler calls its own pair's event.
                _handlers[i] = context => pair.OnPerformed.Invoke(this, context);
                var action = pair.GetAction();
                action.performed += _handlers[i];
                action.Enable();
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < _pairs.Length; i++)
            {
                // Only the handler is removed; the actions stay enabled.
                _pairs[i].GetAction().performed -= _handlers[i];
            }
        }
    }
}
