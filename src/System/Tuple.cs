/*
 * A one-item tuple declared in the System namespace, whose public Equals, GetHashCode and
 * CompareTo route through the structural interfaces with the default object comparers. Another
 * object counts as equal only if it is a Tuple<T1> of the same T1 whose item the comparer deems
 * equal.
 */
using System.Collections.Generic;

namespace System
{
    [Serializable()]
    public class Tuple<T1> : IStructuralEquatable, IStructuralComparable, IComparable, ITuple
    {
        public Tuple(T1 item1)
        {
            Item1 = item1;
        }

        /// <summary>
        /// Set only by the constructor; the private setter keeps the item from being reassigned
        /// from outside.
        /// </summary>
        public T1 Item1 { get; private set; }

        int ITuple.Size
        {
            get { return 1; }
        }

        public override bool Equals(object that)
        {
            return ((IStructuralEquatable)this).Equals(that, EqualityComparer<object>.Default);
        }

        public override int GetHashCode()
        {
            return ((IStructuralEquatable)this).GetHashCode(EqualityComparer<object>.Default);
        }

        public override string ToString()
        {
            // Prints the item in parentheses, so a tuple of 5 prints "(5)".
            return "(" + ((ITuple)this).ToString() + ")";
        }

        bool IStructuralEquatable.Equals(object that, System.Collections.IEqualityComparer comparer)
        {
            if (that == null) return false;

            Tuple<T1> other = that as Tuple<T1>;

            if (other == null) return false;

            return comparer.Equals(Item1, other.Item1);
        }

        int IComparable.CompareTo(object that)
        {
            return ((IStructuralComparable)this).CompareTo(that, Comparer<object>.Default);
        }

        int IStructuralComparable.CompareTo(object that, System.Collections.IComparer comparer)
        {
            // null and objects of other types sort before this tuple: the method returns 1 rather
            // than throwing.
            if (that == null) return 1;

            Tuple<T1> other = that as Tuple<T1>;

            if (other == null) return 1;

            return comparer.Compare(Item1, other.Item1);
        }

        int IStructuralEquatable.GetHashCode(System.Collections.IEqualityComparer comparer)
        {
            return comparer.GetHashCode(Item1);
        }

        string ITuple.ToString()
        {
            return string.Format("{0}", Item1);
        }
    }
}
