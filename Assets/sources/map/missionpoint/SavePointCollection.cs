/*
 * Holds the active save point and revives the Player-tagged object there. Init links every
 * SavePointTrigger to this collection and picks the first one found as the starting save.
 * SetSavePoint replaces that choice. Resurrect sends the player to it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.sources.map.missionpoint
{
    public class SavePointCollection : MonoBehaviour
    {
        private SavePointTrigger _currentSave;
        private Transform _resurrectTarget;

        [SerializeField] private UnityEvent<SavePointTrigger> _onSaved;
        [SerializeField] private UnityEvent<Transform> _onResurrected;

        public void Init()
        {
            var list = FindObjectsOfType<SavePointTrigger>();
            _resurrectTarget = GameObject.FindGameObjectWithTag("Player").transform;

            foreach (var item in list)
                item.SetParent(this);

            // With no SavePointTrigger in the scene, the array is empty and this throws.
            _currentSave = list[0];
        }

        internal void SetSavePoint(SavePointTrigger point)
        {
            _currentSave = point;
            _onSaved.Invoke(point);
        }

        public void Resurrect()
        {
            // Moving the target is left to the trigger; the event fires afterwards, so listeners
            // see the result.
            _currentSave.Resurrect(_resurrectTarget);
            _onResurrected.Invoke(_resurrectTarget);
        }
    }
}
