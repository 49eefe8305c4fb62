// Replaces FullSerializer's fsSerializer; src only imports the namespace and calls nothing (JSON goes through Newtonsoft).
namespace FullSerializer
{
    public class fsSerializer
    {
    }
}
