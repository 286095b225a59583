/*
 * Moves one projectile horizontally at constant speed from the point where Shoot is called until
 * it has covered _distance, then puts it back at its spawn point and hides it.
 */
using Assets.sources.character.attacks;
using PataRoad.Core.Character;
using UnityEngine;

namespace Assets.sources.character.enemies.cannon
{
    public class CannonBullet : MonoBehaviour
    {

        private Vector3 _targetPosition;
        private Vector3 _initialPosition;
        private bool _moving;

        [SerializeField]
        private float _distance;
        [SerializeField]
        private float _time;

        private float _speed;

        private float _direction;

        internal bool Moving => _moving;

        private void Start()
        {
            // Speed is distance over time: 10 units in 2 seconds gives 5 units per second.
            _speed = _distance / _time;
            _initialPosition = transform.position;
        }
        public void Shoot(float startPosition, float xDirection)
        {
            // While a shot is in flight, further Shoot calls are ignored.
            if (_moving)
                return;
            gameObject.SetActive(true);
            _moving = true;
            _direction = xDirection;
            // The bullet travels toward -xDirection: a start of 4, _distance 10 and xDirection 1
            // give a target x of -6.
            _targetPosition = new Vector3(startPosition - _distance * xDirection, transform.position.y, transform.position.z);
        }

        void StopBullet()
        {
            _moving = false;
            transform.position = _initialPosition;
            gameObject.SetActive(false);

        }

        private void Update()
        {
            if (_moving)
            {
                Vector3 newPosition = transform.position;
                newPosition.x = transform.position.x - _speed * Time.deltaTime * _direction;
                transform.position = newPosition;

                // Multiplying by _direction lets one test serve both ways. With 1 the bullet stops
                // once x <= target, and with -1 once x >= target.
                if (_targetPosition.x * _direction >= transform.position.x * _direction)
                {
                    StopBullet();
                }

            }

        }
    }
}
