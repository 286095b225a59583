/*
 * One toggle row of an InputScroll list. Init puts it in a toggle group and sets its label, and
 * gaining selection scrolls it into view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.sources.ui.scroll
{
    public class InputScrollElement : MonoBehaviour, ISelectHandler
    {
        [SerializeField]
        private TextMeshProUGUI _label;
        [SerializeField]
        private Toggle _toggle;
        private InputScroll _parent;

        private void Start()
        {
            _parent = GetComponentInParent<InputScroll>();
        }

        internal void Init(ToggleGroup toggleGroup, string text)
        {
            _toggle.group = toggleGroup;
            _label.text = text;
        }

        public void ScrollToThis()
        {
            // _parent is set in Start, so calls made right after Instantiate return here.
            if (_parent == null)
            {
                return;
            }
            _parent.ScrollTo(this);
        }

        public void OnSelect(BaseEventData eventData)
        {
            ScrollToThis();
        }
    }
}
