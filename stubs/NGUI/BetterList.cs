// Stand-in for NGUI's BetterList<T>: a list with a public size field and an indexer.
using System.Collections.Generic;

public class BetterList<T>
{
    public T[] buffer = new T[8];
    public int size = 0;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        var cmp = EqualityComparer<T>.Default;
        for (int i = 0; i < size; ++i)
        {
            if (!cmp.Equals(buffer[i], item)) continue;
            RemoveAt(i);
            return true;
        }
        return false;
    }

    /// <summary>
    /// This stub does no bounds check, while NGUI's version ignores an index outside 0..size-1.
    /// </summary>
    public void RemoveAt(int index)
    {
        --size;
        System.Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear() { size = 0; buffer = new T[8]; }
}
