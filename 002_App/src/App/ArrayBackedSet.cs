/*
 * A HashSet that also serves IArraySource by copying its elements into a new array.
 */
using System.Collections.Generic;


namespace App
{
	public class ArrayBackedSet<T0> : HashSet<T0>, IArraySource<T0>
	{
		public ArrayBackedSet()
		{
		}

		public ArrayBackedSet(IEnumerable<T0> collection) : base(collection)
		{
		}

		public ArrayBackedSet(IEqualityComparer<T0> comparer) : base(comparer)
		{
		}

		public ArrayBackedSet(IEnumerable<T0> collection, IEqualityComparer<T0> comparer) : base(collection, comparer)
		{
		}

		public T0[] ToArray()
		{
			T0[] array = new T0[this.Count];
			int index = 0;
			// Array order follows the set's enumeration order, which HashSet does not tie to
			// insertion order.
			foreach (T0 current in this)
			{
				array[index++] = current;
			}
			return array;
		}
	}
}
