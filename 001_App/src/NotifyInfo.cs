/*
 * Serializable notification entry with a day count; Texts starts as an empty list, not null.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class NotifyInfo
{
    public string Type;
    public int Days;
    public List<string> Texts = new List<string>();
}
