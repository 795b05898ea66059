/*
 * Holds notification definitions and looks them up by type. A type-keyed dictionary is built from
 * Items on the first lookup and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotifyBook : ScriptableObject
{
    public List<NotifyInfo> Items = new List<NotifyInfo>();
    public static NotifyInfo GetByType(string a_type)
    {
        return Instance().FindByType(a_type);
    }
    public NotifyInfo FindByType(string a_type)
    {
        if (_ItemsByType == null)
        {
            _ItemsByType = new Dictionary<string, NotifyInfo>();
            foreach (var item in Items)
            {
                // If two items share a type, the later one in the list wins.
                _ItemsByType[item.Type] = item;
            }
        }
        NotifyInfo a_notify_info;
        // Null, empty and unknown types all return null.
        if (!string.IsNullOrEmpty(a_type) && _ItemsByType.TryGetValue(a_type, out a_notify_info))
        {
            return a_notify_info;
        }
        return null;
    }

    private Dictionary<string, NotifyInfo> _ItemsByType;
    private static NotifyBook _Instance;
    public static NotifyBook Instance()
    {
        if (_Instance == null)
        {
            _Instance = (NotifyBook) Resources.Load("Books/NotifyBook", typeof(NotifyBook));
        }
        return _Instance;
    }
}
