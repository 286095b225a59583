/*
 * Defines the four attack kinds: slash, stab, crush and magic.
 */
namespace Assets.sources.character.attacks
{
    public enum AttackType
    {
        Slash, Stab, Crush, Magic
    }
}
