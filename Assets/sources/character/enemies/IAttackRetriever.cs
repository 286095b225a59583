using UnityEngine;

namespace Assets.sources.character.enemies
{
    public interface IAttackRetriever
    {
        /// <summary>
        /// 적용할 애니메이션 컨트롤러
        /// </summary>
        Animator Animator { get; }
        /// <summary>
        /// 공격 스탠스
        /// </summary>
        /// <returns>공격 스탠스의 이름</returns>
        string GetAttackMove();
    }
}
