/*
 * Attackable obstacle that refuses every hit and keeps 1 hit point, so attacks through
 * DamageCalculator neither kill it nor show numbers. Only a direct Die call plays its effect and
 * destroys it.
 */
using Assets.sources.character;
using Assets.sources.character.attacks;
using Assets.sources.character.common;
using Assets.sources.character.enemies.obstacles;
using UnityEngine;

namespace Assets.sources.obstacles
{
    public class Unbreakable : MonoBehaviour, IAttackable
    {
        [SerializeField]
        private AttackResistances _resistances;
        [SerializeField]
        private DestroyEffect _effect;

        public int CurrentHitPoint { get; private set; } = 1;
        public bool IsDead { get; private set; }
        public AttackResistances Resistances => _resistances;


        void Start()
        {
            _effect.Init(gameObject);
        }
        /// <summary>
        /// Runs once; later calls are ignored.
        /// </summary>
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

    }
}
