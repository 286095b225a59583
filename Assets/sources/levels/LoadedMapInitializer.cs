using UnityEngine;
using UnityEngine.Events;

namespace Assets.sources.levels
{
    /// <summary>
    /// Map prefab hooks. One event fires when LevelLoader instantiates the map, the other when the
    /// rhythm timer starts.
    /// </summary>
    public class LoadedMapInitializer : MonoBehaviour
    {
        [SerializeField] private UnityEvent _onInitialized;
        [SerializeField] private UnityEvent _afterMapLoaded;

        /// <summary>
        /// A routine which is called right after the map is instantiated by LevelLoader.
        /// </summary>
        internal void Init() => _onInitialized.Invoke();
        
        
        /// <summary>
        /// A routine which is called when the rhythm timer starts.
        /// </summary>
        internal void LateInit() => _afterMapLoaded.Invoke();
    }
}
