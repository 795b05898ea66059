using System;
using UnityEngine;

/// <summary>
/// Inspector helper: the field is picked from the members of the named enum in the editor. It
/// changes nothing at runtime.
/// </summary>
public class EnumSourceAttribute : PropertyAttribute
{
    public readonly Type EnumType;

    public EnumSourceAttribute(Type enumType)
    {
        EnumType = enumType;
    }
}
