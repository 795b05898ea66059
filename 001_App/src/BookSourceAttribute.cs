using System;
using UnityEngine;

/// <summary>
/// Inspector helper: the string field holds a type key of the named book (e.g. ItemsBook), picked
/// from that book's entries in the editor. It changes nothing at runtime.
/// </summary>
public class BookSourceAttribute : PropertyAttribute
{
    public readonly Type BookType;

    public BookSourceAttribute(Type bookType)
    {
        BookType = bookType;
    }
}
