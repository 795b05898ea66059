/*
 * A List that also serves IFriendsView and IArraySource. The interface members are implemented
 * explicitly and forward to internal virtual methods, so interface callers reach any override a
 * derived type supplies, while direct callers still get List's own IndexOf and ToArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App
{
	public class IndexedList<T0> : List<T0>, IFriendsView<T0>, IArraySource<T0>
	{
		public IndexedList()
		{
		}

		public IndexedList(IEnumerable<T0> collection) : base(collection)
		{
		}

		public IndexedList(int capacity) : base(capacity)
		{
		}

		public static IndexedList<T0> Of(params T0[] items)
		{
			// Capacity is preset to the item count, so the adds never reallocate.
			IndexedList<T0> list = new IndexedList<T0>(items.Length);
			for (int i = 0; i < items.Length; i++)
			{
				list.Add(items[i]);
			}
			return list;
		}

		internal virtual int IndexOfFrom(T0 item, int index)
		{
			return base.IndexOf(item, index);
		}

		int IFriendsView<T0>.IndexOfFrom(T0 item, int index)
		{
			return this.IndexOfFrom(item, index);
		}

		internal virtual int IndexOfRange(T0 item, int index, int count)
		{
			return base.IndexOf(item, index, count);
		}

		int IFriendsView<T0>.IndexOfRange(T0 item, int index, int count)
		{
			return this.IndexOfRange(item, index, count);
		}

		internal virtual T0[] ToArrayCopy()
		{
			return base.ToArray();
		}

		T0[] IArraySource<T0>.ToArray()
		{
			return this.ToArrayCopy();
		}
	}
}
