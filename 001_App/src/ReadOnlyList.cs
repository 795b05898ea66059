using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A read-only view of an array: callers can index and enumerate it but not change it.
/// </summary>
public class ReadOnlyList<T> : IReadOnlyList<T>
{
    private readonly T[] items;

    public ReadOnlyList(T[] items)
    {
        this.items = items;
    }

    public T this[int index]
    {
        get { return items[index]; }
    }

    public int Count
    {
        get { return items.Length; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>)items).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
