using System;
using UnityEngine;

namespace Assets.sources.character.attacks
{
    /// <summary>
    /// Damage multipliers per AttackType, set in the inspector: 1 takes the damage as it is, 0 ignores it.
    /// </summary>
    [Serializable]
    public class AttackResistances
    {
        [SerializeField] private float _slash = 1;
        [SerializeField] private float _stab = 1;
        [SerializeField] private float _crush = 1;
        [SerializeField] private float _magic = 1;

        public float GetMultiplier(AttackType attackType)
        {
            switch (attackType)
            {
                case AttackType.Slash: return _slash;
                case AttackType.Stab: return _stab;
                case AttackType.Crush: return _crush;
                default: return _magic;
            }
        }
    }
}
