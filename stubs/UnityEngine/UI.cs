// Stand-in for Unity's UI (package com.unity.ugui, UnityEngine.UI): just what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;

        public bool interactable { get => _interactable; set => _interactable = value; }

        internal bool CanSubmit => isActiveAndEnabled && _interactable;

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        public void OnSubmit(BaseEventData eventData)
        {
            if (CanSubmit)
            {
                _onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, ISubmitHandler
    {
        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group = value;
                if (_isOn && value != null)
                {
                    value.NotifyToggleOn(this);
                }
            }
        }

        /// <summary>
        /// Turning a toggle on turns the other active toggles of its group off.
        /// </summary>
        public bool isOn
        {
            get => _isOn;
            // No onValueChanged event is raised here, unlike Unity's Toggle.
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                if (value && _group != null)
                {
                    _group.NotifyToggleOn(this);
                }
            }
        }

        /// <summary>
        /// Submitting only ever turns the toggle on; Unity's Toggle flips isOn, so submitting an on
        /// toggle there can turn it off.
        /// </summary>
        public void OnSubmit(BaseEventData eventData)
        {
            if (CanSubmit)
            {
                isOn = true;
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public Toggle GetFirstActiveToggle() => Toggles().FirstOrDefault(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Toggles())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        // As in Unity, only the toggles on active objects belong to the group.
        private IEnumerable<Toggle> Toggles() => FindObjectsOfType<Toggle>(false).Where(t => t.group == this);
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private RectTransform _viewport;

        public RectTransform content { get => _content; set => _content = value; }
        public RectTransform viewport { get => _viewport; set => _viewport = value; }
    }

    public class Image : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color color
        {
            get => _color;
            set
            {
                _color = value;
                Host.Log($"{name} colour {value}");
            }
        }
    }

    public static class LayoutRebuilder
    {
        // Layout is not computed by the stand-in; rect sizes are what the scene set.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
