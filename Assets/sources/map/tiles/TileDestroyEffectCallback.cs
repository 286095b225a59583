/*
 * Plays one pooled tile-destruction effect. Load moves it to a position and plays it. When the
 * particle system stops, it returns itself to its TileDestroyEffect pool once, or destroys its
 * object if it has no pool.
 */
using UnityEngine;

namespace Assets.sources.map.tiles
{
    class TileDestroyEffectCallback : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem;

        private TileDestroyEffect _parent;
        private bool _released = false;

        internal void SetParent(TileDestroyEffect parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Resetting _released lets the same object be returned again after each reuse.
        /// </summary>
        internal void Load(Vector3 position)
        {
            transform.position = position;
            _released = false;
            _particleSystem.Play();
        }

        /// <summary>
        /// Unity calls this only when the particle system's stop action is set to Callback.
        /// </summary>
        private void OnParticleSystemStopped()
        {
            if(_parent == null)
            {
                GameObject.Destroy(gameObject);
                return;
            }

            // The flag keeps a second stop from releasing twice, which the pool's collection check
            // would reject.
            if(!_released)
            {
                _parent.Release(this);
                _released = true;
            }
        }
    }
}
