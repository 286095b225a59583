/*
 * Unity component that stores a ScrollRect assigned in the inspector; its startup and per-frame
 * hooks have empty bodies.
 */
using Assets.sources.ui;
using Assets.sources.ui.scroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.ui
{
    public class ButtonScrollSelection : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _rect;
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
