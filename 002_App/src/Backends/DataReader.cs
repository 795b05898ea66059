using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Backends
{
    public class DataReader : DataStore
    {
        private readonly ObjectFactory factory;

        public DataReader(byte[] data, ObjectFactory factory)
        {
            this.factory = factory;
            Load(data);
        }

        public DataReader(byte[] data, DataReader parent) : base(parent)
        {
            factory = parent.factory;
            Load(data);
        }

        public T[] GetObjects<T>() where T : SerializableObject
        {
            List<T> result = new List<T>();
            foreach (KeyValuePair<string, SerializableObject> pair in Objects)
            {
                if (pair.Value is T)
                {
                    result.Add((T)pair.Value);
                }
            }
            return result.ToArray();
        }

        public bool HasKey(string key)
        {
            return Entries.ContainsKey(key);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Int)
            {
                // Files before version 5 store ints as raw little-endian bytes via BitConverter,
                // and newer files use DataEntry's packed encoding.
                return Version < 5 ? ReadIntLegacy(key) : ReadIntPacked(key);
            }
            return defaultValue;
        }

        private int ReadIntPacked(string key)
        {
            return DataEntry.DecodeInt(Entries[key].Data);
        }

        private int ReadIntLegacy(string key)
        {
            return BitConverter.ToInt32(Entries[key].Data, 0);
        }

        public long GetLong(string key, long defaultValue = 0L)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Long)
            {
                return Version < 5 ? ReadLongLegacy(key) : ReadLongPacked(key);
            }
            return defaultValue;
        }

        private long ReadLongPacked(string key)
        {
            return DataEntry.DecodeLong(Entries[key].Data);
        }

        private long ReadLongLegacy(string key)
        {
            return BitConverter.ToInt64(Entries[key].Data, 0);
        }

        public byte[] GetBytes(string key, byte[] defaultValue = null)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Bytes)
            {
                return Entries[key].Data;
            }
            return defaultValue;
        }

        public float GetFloat(string key, float defaultValue = float.NaN)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Float)
            {
                return BitConverter.ToSingle(Entries[key].Data, 0);
            }
            return defaultValue;
        }

        public double GetDouble(string key, double defaultValue = double.NaN)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Double)
            {
                return BitConverter.ToDouble(Entries[key].Data, 0);
            }
            return defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Bool)
            {
                return BitConverter.ToBoolean(Entries[key].Data, 0);
            }
            return defaultValue;
        }

        public string GetString(string key, string defaultValue = null)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.String)
            {
                // From version 7, the entry holds an index into StringTable. A negative index
                // means a null string.
                return Version < 7 ? ReadStringLegacy(key) : ReadStringFromTable(key);
            }
            return defaultValue;
        }

        private string ReadStringFromTable(string key)
        {
            int index = DataEntry.DecodeInt(Entries[key].Data);
            if (index < 0)
            {
                return null;
            }
            return StringTable[index];
        }

        private string ReadStringLegacy(string key)
        {
            byte[] data = Entries[key].Data;
            return data == null ? null : Encoding.UTF8.GetString(data, 0, data.Length);
        }

        public Vector2 GetVector2(string key)
        {
            return GetVector2Or(key, Vector2.zero);
        }

        public Vector2 GetVector2Or(string key, Vector2 defaultValue)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Vector2)
            {
                byte[] data = Entries[key].Data;
                return new Vector2(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4));
            }
            return defaultValue;
        }

        public Vector3 GetVector3(string key)
        {
            return GetVector3Or(key, Vector3.zero);
        }

        public Vector3 GetVector3Or(string key, Vector3 defaultValue)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Vector3)
            {
                byte[] data = Entries[key].Data;
                return new Vector3(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8));
            }
            return defaultValue;
        }

        public Vector4 GetVector4(string key)
        {
            return GetVector4Or(key, Vector4.zero);
        }

        public Vector4 GetVector4Or(string key, Vector4 defaultValue)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Vector4)
            {
                byte[] data = Entries[key].Data;
                return new Vector4(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8), BitConverter.ToSingle(data, 12));
            }
            return defaultValue;
        }

        public Bounds GetBounds(string key)
        {
            return GetBoundsOr(key, default(Bounds));
        }

        public Bounds GetBoundsOr(string key, Bounds defaultValue)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Bounds)
            {
                byte[] data = Entries[key].Data;
                Vector3 center = new Vector3(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8));
                Vector3 size = new Vector3(BitConverter.ToSingle(data, 12), BitConverter.ToSingle(data, 16), BitConverter.ToSingle(data, 20));
                return new Bounds(center, size);
            }
            return defaultValue;
        }

        public Color GetColor(string key)
        {
            return GetColorOr(key, Color.black);
        }

        public Color GetColorOr(string key, Color defaultValue)
        {
            if (Entries.ContainsKey(key) && Entries[key].Kind == DataType.Color)
            {
                byte[] data = Entries[key].Data;
                return new Color(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8), BitConverter.ToSingle(data, 12));
            }
            return defaultValue;
        }

        private void RegisterObject(string uid, SerializableObject obj)
        {
            if (!Objects.ContainsKey(uid))
            {
                Objects.Add(uid, obj);
            }
        }

        public SerializableObject FindObject(string uid, SerializableObject defaultValue = null)
        {
            if (Objects.ContainsKey(uid))
            {
                return Objects[uid];
            }
            return defaultValue;
        }

        public T GetObject<T>(string key) where T : SerializableObject
        {
            return (T)GetObject(key);
        }

        public SerializableObject GetObject(string key)
        {
            string uid = GetString(key, null);
            // An object reference is stored as a string UID under the key; the object's own data
            // sits under the UID as its key.
            if (string.IsNullOrEmpty(uid))
            {
                throw new DataException(this, "Can't unserialize \"" + key + "\": empty UID value");
            }
            if (Objects.ContainsKey(uid))
            {
                return Objects[uid];
            }
            if (Entries.ContainsKey(uid) && Entries[uid].Kind == DataType.Serializable)
            {
                DataEntry entry = Entries[uid];
                SerializableObject obj = null;
                if (entry.ObjectType != null)
                {
                    // A type known in the entry wins over the factory; Activator needs a public
                    // parameterless constructor.
                    obj = (SerializableObject)Activator.CreateInstance(entry.ObjectType);
                }
                else if (factory != null)
                {
                    obj = factory(uid, entry.TypeName);
                }
                if (obj == null)
                {
                    throw new Exception("Can't unserialize " + entry.TypeName + ": Type not found and factory == null");
                }
                // Registered before deserializing so references back to this UID, including
                // cycles, resolve to the same instance rather than recursing.
                RegisterObject(uid, obj);
                // The child reader takes this reader as parent, shares the factory, and sees the
                // same Objects registry through the base.
                obj.Deserialize(uid, new DataReader(entry.Data, this));
                return obj;
            }
            throw new DataException(this, "Can't unserialize \"" + key + "\": UID=\"" + uid + "\" content not found");
        }

        /// <summary>
        /// Returns defaultValue for unknown keys and for kinds with no case here, such as Bytes.
        /// </summary>
        public object GetValue(string key, object defaultValue = null)
        {
            if (HasKey(key))
            {
                switch (Entries[key].Kind)
                {
                    case DataType.Serializable:
                        return GetObject(key);
                    case DataType.Bool:
                        return GetBool(key, false);
                    case DataType.String:
                        return GetString(key, null);
                    case DataType.Float:
                        return GetFloat(key, float.NaN);
                    case DataType.Int:
                        return GetInt(key, 0);
                    case DataType.Long:
                        return GetLong(key, 0L);
                    case DataType.Vector2:
                        return GetVector2(key);
                    case DataType.Vector3:
                        return GetVector3(key);
                    case DataType.Vector4:
                        return GetVector4(key);
                    case DataType.Bounds:
                        return GetBounds(key);
                    case DataType.Color:
                        return GetColor(key);
                }
            }
            return defaultValue;
        }

        public delegate SerializableObject ObjectFactory(string uid, string typeName);
    }
}
