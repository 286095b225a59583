/*
 * Flies a projectile straight from a start point to the point at maximum range, then releases it.
 * Throw sets the path and is ignored mid-flight; Update moves it each frame and calls Release once
 * that end point is passed.
 */
using UnityEngine;

namespace Assets.sources.character.attacks.Damages
{
    /// <summary>
    /// 투사체가 이동형이며 트리거를 공유하는 경우 
    /// </summary>
    public class WeaponBulletThrower : WeaponThrower
    {
        [SerializeField] private float _maxDistance; // 사정권

        private float _velocity; // 속력
        private Vector3 _destination; // 이동해야 할 목적지
        private Vector3 _direction; // 이동해야 할 방향

        private bool _active; // 사용중 여부

        // 초기화
        internal override void InitObject(WeaponThrowerPool parent)
        {
            InitBasicInfo(parent);
            InitCollider();
            InitTrigger();
        }

        // 이동
        internal override void Throw(Vector3 position, Vector2 force)
        {
            if (_active)
                return;
            _active = true;
            _isReleased = false;
            // position : 공격 시작 지점
            // force : 이동할 방향 및 속력의 값
            transform.position = position;
            // Speed is three quarters of the range per second: range 8 gives 6 units per second,
            // about 1.33 seconds per flight.
            _velocity = _maxDistance * 0.75f;
            _direction = force.normalized;
            _destination = position + _direction * _maxDistance;
            // Scale x follows direction x, so leftward throws mirror the object.
            transform.localScale = new Vector3(_direction.x, 1f, 1f);
        }

        // 넘긴다
        protected override void OnTriggerEnter2D(Collider2D collision)
        {
        }

        // 이동한다
        void Update()
        {
            if (!_active || _isReleased)
                return;
            transform.position += _velocity * Time.deltaTime * _direction;
            // Multiplying by direction x lets one test serve both sides: going left, x -5 passes
            // end -4 since 5 >= 4.
            if (transform.position.x * _direction.x >= _destination.x * _direction.x)
                Release();
        }

        // 해제한다
        protected override void Release()
        {
            if (_isReleased)
                return;
            _active = false;
            ReleaseFinal();
        }
    }
}
