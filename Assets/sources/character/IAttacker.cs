namespace Assets.sources.character
{
    /// <summary>
    /// 공격 주체
    /// </summary>
    public interface IAttacker : IAttackable
    {
        /// <summary>
        /// 적에게 입히는 공격의 목표 지점
        /// </summary>
        /// <returns>적에게 공격할 위치</returns>
        float GetAttackOffset();
    }
}
