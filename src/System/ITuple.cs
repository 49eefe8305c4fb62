namespace System
{
    /// <summary>
    /// What the project's tuples share: their item count and the text of their items.
    /// </summary>
    public interface ITuple
    {
        int Size { get; }
        string ToString();
    }
}
