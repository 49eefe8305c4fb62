// Stand-in for the RTLTMPro plug-in: src only imports the namespace, so it holds nothing usable.
namespace RTLTMPro
{
    internal static class NamespaceMarker { }
}
