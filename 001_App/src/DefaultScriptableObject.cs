/*
 * Concrete ScriptableObject subclass with no data of its own.
 */
using UnityEngine;

public class DefaultScriptableObject : ScriptableObject
{
    public DefaultScriptableObject()
    { }
}
