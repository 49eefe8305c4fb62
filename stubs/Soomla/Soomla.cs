// Stand-in for the Soomla plug-in's Soomla and Soomla.Profile namespaces: src only imports them.
namespace Soomla
{
    internal static class NamespaceMarker { }
}

namespace Soomla.Profile
{
    internal static class NamespaceMarker { }
}
