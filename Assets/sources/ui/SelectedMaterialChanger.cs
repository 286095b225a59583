/*
 * Shows a TextMeshPro label in a highlight material while its element is selected or under the
 * pointer. When selection or hover ends, it puts back the material it captured at Start. Selection
 * and hover drive the same two methods, so a pointer exit restores the default material even while
 * the element is still selected, and a deselect does the same while it is still hovered.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.sources.ui
{
    public class SelectedMaterialChanger : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private TextMeshProUGUI _target;
        [SerializeField]
        private Material _selectedMaterial;

        private Material _default;

        public void OnSelect(BaseEventData eventData)
        {
            MarkAsSelected();
        }
        public void OnDeselect(BaseEventData eventData)
        {
            MarkAsDeselected();
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            MarkAsSelected();
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            MarkAsDeselected();
        }

        void Start()
        {
            _default = _target.fontMaterial;
        }

        private void MarkAsSelected()
        {
            _target.fontMaterial = _selectedMaterial;
        }

        private void MarkAsDeselected()
        {
            _target.fontMaterial = _default;
        }
    }
}
