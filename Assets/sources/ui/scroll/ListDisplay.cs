/*
 * Base for scrollable single-choice lists of T models. UpdateContents creates a row from the
 * template for each model, hands the model to the row's IInputScrollElementData component, labels
 * the row with its Name, and switches on the toggle for the first or last model. The toggle group
 * then determines CurrentModel. ClearContents destroys the rows and shows a loading message in the
 * status text, and MarkAsCanceled shows a canceled message there.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.ui.scroll
{
    public abstract class ListDisplay<T> : MonoBehaviour where T: class
    {
        [SerializeField]
        private ToggleGroup _toggleGroup;
        [SerializeField]
        private InputScrollElement _template;
        [SerializeField]
        private Transform _appendTarget;
        [SerializeField]
        private TextMeshProUGUI _firstText;

        public virtual T CurrentModel => GetCurrentModel();

        public void UpdateContents(IEnumerable<T> models)
        {
            UpdateContents(models, true);
        }
        public void UpdateContents(IEnumerable<T> models, bool selectFirst)
        {
            // Any, FirstOrDefault or LastOrDefault, and foreach each enumerate models, so a
            // one-shot sequence would already be used up before the rows are built.
            if (!models.Any())
            {
                // With no models, no rows are made and the status text stays visible.
                _firstText.text = "No theme found.";
                return;
            }
            else
            {
                _firstText.gameObject.SetActive(false);
            }

            T selected = null; 
            if (selectFirst)
            {
                selected = models.FirstOrDefault();
            }
            else
            {
                selected = models.LastOrDefault();
            }

            foreach (var model in models)
            {
                var element = Instantiate(_template, _appendTarget);
                // The template must carry an IInputScrollElementData<T> component; otherwise data
                // is null here.
                var data = element.GetComponent<IInputScrollElementData<T>>();
                data.Data = model;
                element.Init(_toggleGroup, data.Name);
                // Reference comparison, so every occurrence of the selected instance gets its
                // toggle turned on.
                if (model == selected)
                {
                    element.GetComponent<Toggle>().isOn = true;
                    element.ScrollToThis();
                }
            }
        }

        protected T GetCurrentModel()
        {
            // Yields null when no toggle is on or the active toggle has no data component.
            var selected = _toggleGroup.GetFirstActiveToggle();
            if (selected == null)
            {
                return null;
            }
            var data = selected.GetComponent<IInputScrollElementData<T>>();
            if (data == null)
            {
                return null;
            }
            return data.Data;
        }

        public void ClearContents()
        {
            // Only rows carrying the data component are removed; Destroy takes effect at the end
            // of the frame, so the rows still exist during this call.
            var toRemove = GetComponentsInChildren<IInputScrollElementData<T>>();
            foreach (var r in toRemove)
            {
                if (r is MonoBehaviour mono)
                {
                    Destroy(mono.gameObject);
                }
            }
            _firstText.gameObject.SetActive(true);
            _firstText.text = "Loading...";
        }

        public void MarkAsCanceled()
        {
            _firstText.gameObject.SetActive(true);
            _firstText.text = "Loading canceled.";
        }
    }
}
