/*
 * Wraps a particle effect tied to a target object. It can simply play the effect, or detach the
 * particles so they outlive the target while both are destroyed.
 */
using UnityEngine;

namespace Assets.sources.character.common
{
    [System.Serializable]
    public class DestroyEffect
    {
        private GameObject _target;
        [SerializeField]
        private ParticleSystem _particleEffect;

        public ParticleSystem ParticleEffect => _particleEffect;

        /// <summary>
        /// Must run before PlayAndDestroy, which reads the stored target.
        /// </summary>
        internal void Init(GameObject target)
        {
            _target = target;
        }

        internal void PlayWithoutDestroying()
        {
            _particleEffect.Play();
        }

        internal void PlayAndDestroy(bool killImmidiate)
        {
            // transform.root has no parent, so this moves the particles to the scene's top level
            // and destroying the target leaves them playing.
            _particleEffect.transform.SetParent(_target.transform.root.parent, true);
            _particleEffect.Play();
            // The particles and, unless killImmidiate is set, the target are removed after one
            // main duration of the effect.
            Object.Destroy(_particleEffect.gameObject, _particleEffect.main.duration);
            if (killImmidiate)
            {
                Object.Destroy(_target);
                return;
            }
            Object.Destroy(_target, _particleEffect.main.duration);
        }
    }
}
