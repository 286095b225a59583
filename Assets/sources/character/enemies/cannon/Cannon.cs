/*
 * Stationary enemy that always picks the "attack" move and fires its one CannonBullet in the
 * direction of its x-scale sign. On death it hides the bullet if the bullet is idle and plays
 * explosion particles. Its attack offset is random, so damage varies between a trigger's minimum
 * and maximum.
 */
using Assets.sources.character.attacks;
using PataRoad.Core.Character;
using PataRoad.Core.Rhythm;
using UnityEngine;

namespace Assets.sources.character.enemies.cannon
{
    public class Cannon : MonoBehaviour, ICharacter, IAttacker, IAttackable, IMover, IAttackRetriever
    {

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private ParticleSystem _beforeAttkParticles, _explodingParticles;
        [SerializeField]
        private CannonBullet _bullet;

        [SerializeField]
        private int _hitPoint;
        [SerializeField]
        private AttackResistances _attackResistances;

        public Animator Animator => _animator;

        public AttackResistances Resistances => _attackResistances;
        /// <summary>
        /// Recomputed on each read, so flipping the scale at runtime turns the cannon.
        /// </summary>
        public Vector2 MovingDirection => new Vector2(Mathf.Sign(transform.localScale.x), 0);

        public int CurrentHitPoint { get; private set; }
        public bool IsDead { get; private set; }

        private void Start()
        {
            CurrentHitPoint = _hitPoint;
        }

        private void AnimateEnergy()
        {
            _beforeAttkParticles.Play();
        }

        public string GetAttackMove()
        {
            return "attack";
        }

        /// <summary>
        /// Passes the cannon's own x as the start; the bullet then travels opposite to xDirection.
        /// </summary>
        private void Attack()
        {
            _bullet.Shoot(transform.position.x, MovingDirection.x);
        }

        public void Die()
        {

            // A repeated Die does nothing. A bullet already in flight is left to finish.
            if (IsDead)
                return;

            IsDead = true;
            _animator.Play("die");
            if (!_bullet.Moving)
                _bullet.gameObject.SetActive(false);
            _explodingParticles.Play();
        }
        private void DestroyThis()
        {
            Destroy(gameObject);
        }

        public float GetAttackOffset()
        {
            // A value from 0 to 1 that AttackTrigger uses to interpolate between minimum and
            // maximum damage.
            return Random.Range(0f, 1);
        }

        public bool TakeDamage(int damage)
        {
            if (!IsDead)
            {
                CurrentHitPoint = Mathf.Max(CurrentHitPoint - damage, 0);
                return true;
            }
            return false;
        }
    }
}
