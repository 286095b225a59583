// Stand-in for Unity's event system (package com.unity.ugui, UnityEngine.EventSystems): the selection
// and the handler interfaces the game's scripts use.
using System;

namespace UnityEngine.EventSystems
{
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ISubmitHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, so the data carries nothing. Unity's BaseEventData
        /// keeps it and exposes its input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        private GameObject _selected;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject => _selected;

        private void OnEnable()
        {
            Host.HookInputReset();
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == _selected)
            {
                return;
            }
            var data = new BaseEventData(this);
            Send<IDeselectHandler>(_selected, h => h.OnDeselect(data));
            _selected = selected;
            if (selected != null)
            {
                Host.Log($"{selected.name} selected");
            }
            Send<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        // As Unity's ExecuteEvents: every handler on the object, skipping disabled behaviours.
        internal static void Send<T>(GameObject target, Action<T> call)
        {
            if (target == null)
            {
                return;
            }
            foreach (var handler in target.GetComponents<T>())
            {
                if (!(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                {
                    call(handler);
                }
            }
        }
    }
}
