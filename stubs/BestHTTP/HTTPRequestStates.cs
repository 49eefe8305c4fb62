// Replaces BestHTTP's HTTPRequestStates.
namespace BestHTTP
{
    /// <summary>
    /// States a request moves through.
    /// </summary>
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
