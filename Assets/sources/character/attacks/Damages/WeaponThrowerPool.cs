using System.Collections.Generic;
using UnityEngine;

namespace Assets.sources.character.attacks.Damages
{
    /// <summary>
    /// Makes _poolSize hidden throwers from the template on Awake. Throw takes a free one, or does
    /// nothing while all of them fly.
    /// </summary>
    public class WeaponThrowerPool : MonoBehaviour
    {
        [SerializeField] private WeaponThrower _template;
        [SerializeField] private int _poolSize = 1;

        private readonly Queue<WeaponThrower> _free = new();

        private void Awake()
        {
            for (int i = 0; i < _poolSize; i++)
            {
                var thrower = Instantiate(_template, transform);
                thrower.gameObject.SetActive(false);
                thrower.InitObject(this);
                _free.Enqueue(thrower);
            }
        }

        public void Throw(Vector3 position, Vector2 force)
        {
            if (_free.Count == 0)
                return;
            var thrower = _free.Dequeue();
            thrower.gameObject.SetActive(true);
            thrower.Throw(position, force);
        }

        internal void TakeBack(WeaponThrower thrower)
        {
            _free.Enqueue(thrower);
        }
    }
}
