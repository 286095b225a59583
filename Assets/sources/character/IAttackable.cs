using Assets.sources.character.attacks;

namespace Assets.sources.character
{
    /// <summary>
    /// 공격 목표로서의 역할
    /// </summary>
    public interface IAttackable
    {
        /// <summary>
        /// 현재 힛포인트
        /// </summary>
        int CurrentHitPoint { get; }

        /// <summary>
        /// 죽음 여부
        /// </summary>
        bool IsDead { get; }

        /// <summary>
        /// 객체의 저항 정보
        /// </summary>
        AttackResistances Resistances { get; }

        /// <summary>
        /// 사망기능
        /// </summary>
        void Die();
        /// <summary>
        /// 데미지 받기
        /// </summary>
        /// <param name="damage">입은 데미지</param>
        /// <returns>사망 여부 반환</returns>
        bool TakeDamage(int damage);
    }
}
