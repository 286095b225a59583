/*
 * Keeps the selected row of a ScrollRect list in view. Init must run after the rows exist: it
 * caches the rows, the viewport height and the first row's height after forcing a layout rebuild.
 * ScrollTo treats every row as that height and moves the content only as far as needed.
 * MarkAsNotReady disables scrolling until Init runs again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.ui.scroll
{
    public class InputScroll : MonoBehaviour
    {
        private InputScrollElement[] _elements;
        private ScrollRect _scrollRect;

        private float _viewportHeight;
        private float _elementHeight;

        private bool _ready;

        public void Init()
        {
            _elements = GetComponentsInChildren<InputScrollElement>();
            _scrollRect = GetComponent<ScrollRect>();
            // Forces layout now so rect sizes are current before heights are read.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.content);
            _viewportHeight = _scrollRect.viewport.rect.height;
            if (_elements.Length == 0)
            {
                return;
            }
            _elementHeight = _elements[0].GetComponent<RectTransform>().rect.height;
            _ready = true;
        }

        public void MarkAsNotReady()
        {
            _ready = false;
        }

        internal void ScrollTo(InputScrollElement element)
        {
            if (!_ready || _elements == null)
            {
                return;
            }
            var current = _scrollRect.content.anchoredPosition;
            var viewBottom = current.y + _viewportHeight;
            // Assumes uniform rows stacked downward from the top; a row missing from the cache
            // gives IndexOf -1, a negative position and an early return.
            var elementPosition = Array.IndexOf(_elements, element) * _elementHeight;

            if (elementPosition < 0)
            {
                return;
            }

            // Example: viewport 300, rows 50, content y 0, row 6 at 300; its bottom 350 exceeds
            // 300, so y becomes 300-300+50=50, aligning the row with the bottom edge.
            if (viewBottom < elementPosition + _elementHeight)
            {
                current.y = elementPosition - _viewportHeight + _elementHeight;
                _scrollRect.content.anchoredPosition = current;
                return;
            }

            // A row above the visible area is aligned with the top edge instead.
            if (current.y > elementPosition)
            {
                current.y = elementPosition;
                _scrollRect.content.anchoredPosition = current;
                return;
            }
        }
    }
}
