/*
 * Declares a structural comparison contract inside the System namespace.
 */
namespace System
{
    public interface IStructuralComparable
    {
        int CompareTo(object other, System.Collections.IComparer comparer);
    }
}
