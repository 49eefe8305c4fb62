// Stand-in for the A* Pathfinding Project: src only imports the Pathfinding namespace, so it holds nothing usable.
namespace Pathfinding
{
    internal static class NamespaceMarker { }
}
