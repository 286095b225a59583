/*
 * Obstacle that refuses all damage and breaks only when a collider tagged "Rush" enters its
 * trigger. It then plays its destroy effect and is removed at once. Its hit points stay at 1, so
 * DamageCalculator never calls Die on it.
 */
using Assets.sources.character;
using Assets.sources.character.attacks;
using Assets.sources.character.common;
using Assets.sources.character.enemies.obstacles;
using UnityEngine;

namespace Assets.sources.obstacles
{
    public class Stone : MonoBehaviour, IAttackable, IRigidObstacle
    {

        [SerializeField]
        private AttackResistances _resistances;
        [SerializeField]
        private DestroyEffect _effect;

        public int CurrentHitPoint { get; private set; } = 1;
        public bool IsDead { get; private set; }
        public AttackResistances Resistances => _resistances;

        public Rigidbody2D Body => GetComponent<Rigidbody2D>();

        void Start()
        {
            // Gives the effect its target, which PlayAndDestroy needs in Die.
            _effect.Init(gameObject);
        }


        public void Die()
        {
            if (IsDead)
                return;
            IsDead = true;
            _effect.PlayAndDestroy(true);

        }

        public bool TakeDamage(int damage)
        {
            return false;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!IsDead && collision.gameObject.CompareTag("Rush"))
                Die();
        }


        /// <summary>
        /// Clears only the Y position freeze and keeps any other constraints as they were.
        /// </summary>
        public void ThawBody() => GetComponent<Rigidbody2D>().constraints &= ~RigidbodyConstraints2D.FreezePositionY;
    }
}
