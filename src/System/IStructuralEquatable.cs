/*
 * Declares structural equality and hashing, each using a supplied comparer.
 */
namespace System
{
    public interface IStructuralEquatable
    {
        bool Equals(object other, System.Collections.IEqualityComparer comparer);
        int GetHashCode(System.Collections.IEqualityComparer comparer);
    }
}
