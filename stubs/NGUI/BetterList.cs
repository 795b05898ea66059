// Replacement for NGUI's BetterList<T> and UIGeometry: the growable buffers that widgets fill with their mesh.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            Array.Resize(ref buffer, buffer == null ? 32 : Math.Max(buffer.Length * 2, 32));
        }
        buffer[size++] = item;
    }

    public void Clear()
    {
        size = 0;
    }

    public void Release()
    {
        size = 0;
        buffer = null;
    }

    public T[] ToArray()
    {
        T[] result = new T[size];
        if (size > 0)
        {
            Array.Copy(buffer, result, size);
        }
        return result;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++)
        {
            yield return buffer[i];
        }
    }
}

// The mesh a widget filled last: positions in the widget's local space, texture coordinates and colours.
public class UIGeometry
{
    public BetterList<Vector3> verts = new BetterList<Vector3>();
    public BetterList<Vector2> uvs = new BetterList<Vector2>();
    public BetterList<Color32> cols = new BetterList<Color32>();

    public bool hasVertices
    {
        get { return verts.size > 0; }
    }

    public void Clear()
    {
        verts.Clear();
        uvs.Clear();
        cols.Clear();
    }
}
