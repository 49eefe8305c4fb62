namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// A battle object that PauseComponent stops and starts again.
    /// </summary>
    public interface IPause
    {
        void Pause();
        void Resume();
    }
}
