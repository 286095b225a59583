/*
 * Makes a Button on the same GameObject open the URL set in the inspector when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.ui
{
    public class LinkOpener : MonoBehaviour
    {
        [SerializeField]
        private string _url;
        void Start()
        {
            var button = GetComponent<Button>();
            // Without a Button the component quietly does nothing.
            if (button != null)
            {
                button.onClick.AddListener(() =>
                {
                    Application.OpenURL(_url);
                });
            }
        }

    }
}
