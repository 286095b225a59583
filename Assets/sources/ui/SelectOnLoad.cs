/*
 * On start, gives UI focus to the Selectable on this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.ui
{
    public class SelectOnLoad : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<Selectable>().Select();
        }
    }
}
