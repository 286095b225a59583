/*
 * Blocks a UI region while a modal is open. InActive records the focused Selectable, turns off
 * every interactable Selectable under the target transform while remembering ones that were
 * already off, and disables each IModalGroupElement. Active makes the rest interactable again,
 * refocuses the recorded control and re-enables the elements. Active depends on the list filled by
 * the preceding InActive call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.sources.ui.modal
{
    public interface IModalGroupElement
    {
        void EnableAsModalElement();
        void DisableAsModalElement();
    }

    public class ModalGroup : MonoBehaviour
    {
        /// <summary>
        /// Selectables that were already non-interactable before blocking, so Active leaves them
        /// off.
        /// </summary>
        private readonly List<Selectable> _alreadyInactive = new List<Selectable>();

        private Selectable[] _selectables;
        [SerializeField]
        private Transform _targetTransform;

        private bool _inactived;
        private Selectable _lastSelected;

        private IModalGroupElement[] _elements;

        private void Awake()
        {
            // Gathered once, including inactive children, so elements added later are never
            // notified.
            _elements = GetComponentsInChildren<IModalGroupElement>(true);
        }

        public void InActive()
        {
            _selectables = _targetTransform.GetComponentsInChildren<Selectable>(true);
            var currentSelected = EventSystem.current.currentSelectedGameObject;
            _lastSelected = currentSelected == null ? null : currentSelected.GetComponent<Selectable>();
            _inactived = true;
            _alreadyInactive.Clear();
            foreach (var s in _selectables) 
            { 
                if (!s.interactable)
                {
                    _alreadyInactive.Add(s);
                    continue;
                }
                s.interactable = false;
            }
            foreach (var e in _elements)
            {
                e.DisableAsModalElement();
            }
        }

        public void Active()
        {
            // Queried again here, so a Selectable added while blocked is enabled too.
            _selectables = _targetTransform.GetComponentsInChildren<Selectable>(true);
            _inactived = false;
            foreach (var s in _selectables)
            {
                if (!_alreadyInactive.Contains(s))
                {
                    s.interactable = true;
                }
            }
            if (_lastSelected != null)
            {
                _lastSelected.Select();
            }
            foreach (var e in _elements)
            {
                e.EnableAsModalElement();
            }
        }
    }
}
