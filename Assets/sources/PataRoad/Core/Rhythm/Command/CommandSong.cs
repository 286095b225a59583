/*
 * Lists the command songs; None comes first, so it is the enum's default value.
 */
namespace PataRoad.Core.Rhythm.Command
{
    public enum CommandSong
    {
        None,
        Jump,
        JumpHold,
        Rush
    }
}
