namespace Assets.sources.ui.scroll
{
    /// <summary>
    /// Implemented by a row component to carry its model and expose the display name.
    /// </summary>
    public interface IInputScrollElementData<T>
    {
        T Data { get; set; }

        string Name { get; }
    }
}
