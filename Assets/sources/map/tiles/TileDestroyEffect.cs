/*
 * Pools the particle objects played where a tile is destroyed. Start builds the pool: it starts
 * with space for 10, keeps at most 100 released objects, and checks for double release. PlayOn
 * takes an object and plays it at a world position. The object hands itself back through Release
 * once its particles stop.
 */
using PataRoad.Core.Rhythm;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.Tilemaps;

namespace Assets.sources.map.tiles
{
    class TileDestroyEffect : MonoBehaviour
    {
        [SerializeField] private TileDestroyEffectCallback _effectTemplate;
        [SerializeField] private Transform _parent;

        private ObjectPool<TileDestroyEffectCallback> _particles;

        private void Start()
        {
            // The argument after ReleaseAction is the destroy action, left null. The true turns on
            // the check that an object is not released twice, so each object must be released only
            // once.
            _particles = new ObjectPool<TileDestroyEffectCallback>(CreateParticle, GetParticle, ReleaseAction, null, true, 10, 100);
        }

        private TileDestroyEffectCallback CreateParticle()
        {
            // New objects are created under _parent and linked back here, so they can return
            // themselves to this pool.
            var instance = Instantiate(_effectTemplate, _parent);
            instance.SetParent(this);
            instance.gameObject.SetActive(true);
            return instance;
        }
        private void GetParticle(TileDestroyEffectCallback particle)
        {
            particle.gameObject.SetActive(true);
        }
        private void ReleaseAction(TileDestroyEffectCallback particle)
        {
            particle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Start must have run first, or _particles is still null.
        /// </summary>
        internal void PlayOn(Vector3 position)
        {
            var effect = _particles.Get();
            effect.Load(position);
        }

        internal void Release(TileDestroyEffectCallback particle)
        {
            _particles.Release(particle);
        }
    }
}
