using Assets.sources.character;
using UnityEngine;

namespace Assets.sources.player
{
    /// <summary>
    /// Put on the Player-tagged object: registers it in PlayerInfo on Awake and clears it on destroy.
    /// </summary>
    public class Player : MonoBehaviour, ICharacter
    {
        public Vector2 MovingDirection => transform.localScale.x < 0 ? Vector2.left : Vector2.right;

        private void Awake()
        {
            PlayerInfo.InitPlayerTransform(this, transform);
        }

        private void OnDestroy()
        {
            PlayerInfo.Clear();
        }
    }
}
