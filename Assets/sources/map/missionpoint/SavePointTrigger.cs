/*
 * Reports itself to the collection given by SetParent when any 2D collider enters its trigger, and
 * can later move a target onto its position with a particle effect.
 */
using UnityEngine;

namespace Assets.sources.map.missionpoint
{
    public class SavePointTrigger : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _resurrectEffect;

        private SavePointCollection _parent;
        private Animator _animator;

        void Start()
        {
            _animator = GetComponent<Animator>();
        }

        internal void SetParent(SavePointCollection collection)
        {
            _parent = collection;
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            _animator.Play("Saved");
            // SetParent must be called before the first trigger entry; otherwise _parent is null
            // here.
            _parent.SetSavePoint(this);
        }

        internal void Resurrect(Transform target)
        {
            target.position = transform.position;
            _resurrectEffect.Play();
        }
    }
}
