namespace Assets.sources.character
{
    /// <summary>
    /// A character on the map; PlayerInfo reads the player's moving direction through it.
    /// </summary>
    public interface ICharacter : IMover
    {
    }
}
