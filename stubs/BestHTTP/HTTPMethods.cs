// Replaces BestHTTP's HTTPMethods (the verbs a request can use).
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
