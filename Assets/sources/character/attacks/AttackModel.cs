/*
 * Holds attack data. AttackModel keeps an attack's type and damage. AttackDisplayModel keeps the
 * point where DamageDisplay puts a hit's number, whether it shows as the player's (yellow), and
 * whether it is a full hit (with "!").
 */
using UnityEngine;

namespace Assets.sources.character.attacks
{
    public class AttackModel
    {
        public AttackType AttackType { get; }
        public float Damage { get; }

        public AttackModel(IAttacker attacker, AttackType attackType, float damage, bool melee)
        {
            AttackType = attackType;
            Damage = damage;
        }
    }

    /// <summary>
    /// Where and how DamageDisplay shows a hit's number.
    /// </summary>
    public class AttackDisplayModel
    {
        public Vector3 Point { get; }
        public bool IsPlayer { get; }
        public bool IsFullHit { get; }

        public AttackDisplayModel(Vector3 point, bool isPlayer, bool isFullHit)
        {
            Point = point;
            IsPlayer = isPlayer;
            IsFullHit = isFullHit;
        }
    }
}
