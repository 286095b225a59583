using Assets.sources.ui;
using Assets.sources.ui.scroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.ui
{
    /// <summary>
    /// Holds a scroll rect reference; the per-frame hooks are empty, so it has no runtime
    /// behaviour.
    /// </summary>
    public class ButtonScroll : MonoBehaviour
    {

        [SerializeField]
        private ScrollRect _rect;
        // Start is called before the first frame update

        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
      
        }
    }
}
