// Stand-in for the Input System's UI input module (package com.unity.inputsystem,
// UnityEngine.InputSystem.UI): a performed submit action submits the selected control.
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : MonoBehaviour
    {
        [SerializeField] private InputActionAsset _actionsAsset;
        [SerializeField] private InputActionReference _submit;
        [SerializeField] private InputActionReference _cancel;

        private bool _listening;

        public InputActionAsset actionsAsset { get => _actionsAsset; set => _actionsAsset = value; }

        public InputActionReference submit
        {
            get => _submit;
            set
            {
                Unhook();
                _submit = value;
                Hook();
            }
        }

        public InputActionReference cancel
        {
            get => _cancel;
            set
            {
                _cancel = value;
                Hook();
            }
        }

        private void OnEnable()
        {
            _listening = true;
            Hook();
        }

        private void OnDisable()
        {
            Unhook();
            _listening = false;
        }

        private void Hook()
        {
            if (!_listening)
            {
                return;
            }
            if (_submit != null)
            {
                Unhook();
                _submit.action.performed += OnSubmit;
                _submit.action.Enable();
            }
            // Cancel is only enabled. Unity's module sends OnCancel to the selected object, but
            // nothing here listens to this action.
            if (_cancel != null)
            {
                _cancel.action.Enable();
            }
        }

        private void Unhook()
        {
            if (_submit != null)
            {
                _submit.action.performed -= OnSubmit;
            }
        }

        private void OnSubmit(InputAction.CallbackContext context)
        {
            var eventSystem = GetComponent<EventSystem>();
            EventSystem.Send<ISubmitHandler>(eventSystem.currentSelectedGameObject, h => h.OnSubmit(new BaseEventData(eventSystem)));
        }
    }
}
