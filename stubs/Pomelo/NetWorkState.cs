// Replaces the Pomelo .NET client's NetWorkState.
namespace Pomelo.DotNetClient
{
    public enum NetWorkState
    {
        CLOSED,
        CONNECTING,
        CONNECTED,
        DISCONNECTED,
        ERROR
    }
}
