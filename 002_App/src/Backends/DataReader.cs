/*
 * Reads typed values from a key/value set loaded by the base class's Load. Each getter checks that
 * the key exists and that the stored DataType matches, and returns the caller's default on any
 * mismatch, so a wrong type is not an error. entryVersion selects how ints, longs and strings are
 * encoded. GetObject resolves a key to a UID and creates the object from its stored type or the
 * factory. It registers the object before deserializing it from a child reader over the entry's
 * bytes, and later requests for that UID in this reader return the registered instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Backends
{
    public class DataReader : DataSerializer
    {
        private readonly ObjectFactory factory;

        /// <summary>
        /// Root reader. The factory may be null, in which case an object without a stored valueType
        /// cannot be created and GetObject throws.
        /// </summary>
        public DataReader(byte[] data, ObjectFactory factory)
        {
            this.factory = factory;
            Load(data);
        }

        /// <summary>
        /// Child reader for a nested object's bytes. It inherits the parent's factory.
        /// </summary>
        public DataReader(byte[] data, DataReader parent) : base(parent)
        {
            factory = parent.factory;
            Load(data);
        }

        /// <summary>
        /// Returns only objects already registered, such as those reached through GetObject, in
        /// dictionary order. The array is empty if none match.
        /// </summary>
        public T[] GetObjects<T>() where T : SerializableObject
        {
            List<T> result = new List<T>();
            foreach (KeyValuePair<string, SerializableObject> pair in serializables)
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
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Versions below 5 store a fixed 4-byte int read with BitConverter. From version 5 the
        /// value is decoded with DataEntry.DecodeIntVarint.
        /// </summary>
        public int GetInt(string key, int defaultValue = 0)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Int)
            {
                return entryVersion < 5 ? ReadIntLegacy(key) : ReadIntPacked(key);
            }
            return defaultValue;
        }

        private int ReadIntPacked(string key)
        {
            return DataEntry.DecodeIntVarint(entries[key].data);
        }

        private int ReadIntLegacy(string key)
        {
            return BitConverter.ToInt32(entries[key].data, 0);
        }

        /// <summary>
        /// Same version split as GetInt: 8 bytes through BitConverter before version 5,
        /// DataEntry.DecodeLong from version 5.
        /// </summary>
        public long GetLong(string key, long defaultValue = 0L)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Long)
            {
                return entryVersion < 5 ? ReadLongLegacy(key) : ReadLongPacked(key);
            }
            return defaultValue;
        }

        private long ReadLongPacked(string key)
        {
            return DataEntry.DecodeLong(entries[key].data);
        }

        private long ReadLongLegacy(string key)
        {
            return BitConverter.ToInt64(entries[key].data, 0);
        }

        /// <summary>
        /// Returns the entry's own array, not a copy, so changes made by the caller are visible
        /// through the entry.
        /// </summary>
        public byte[] GetBytes(string key, byte[] defaultValue = null)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Bytes)
            {
                return entries[key].data;
            }
            return defaultValue;
        }

        /// <summary>
        /// The NaN default lets callers detect a missing key with float.IsNaN, unless the stored
        /// value is itself NaN.
        /// </summary>
        public float GetFloat(string key, float defaultValue = float.NaN)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Float)
            {
                return BitConverter.ToSingle(entries[key].data, 0);
            }
            return defaultValue;
        }

        public double GetDouble(string key, double defaultValue = double.NaN)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Double)
            {
                return BitConverter.ToDouble(entries[key].data, 0);
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads the first byte, and any nonzero value is true.
        /// </summary>
        public bool GetBool(string key, bool defaultValue = false)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Bool)
            {
                return BitConverter.ToBoolean(entries[key].data, 0);
            }
            return defaultValue;
        }

        public string GetString(string key, string defaultValue = null)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.String)
            {
                // From version 7, the entry holds an index into stringTable. A negative index
                // means a null string.
                return entryVersion < 7 ? ReadStringLegacy(key) : ReadStringFromTable(key);
            }
            return defaultValue;
        }

        /// <summary>
        /// An index past the end of the table throws from the indexer.
        /// </summary>
        private string ReadStringFromTable(string key)
        {
            int index = DataEntry.DecodeIntVarint(entries[key].data);
            if (index < 0)
            {
                return null;
            }
            return stringTable[index];
        }

        /// <summary>
        /// Decodes the whole byte array as UTF-8. Null data gives a null string.
        /// </summary>
        private string ReadStringLegacy(string key)
        {
            byte[] data = entries[key].data;
            return data == null ? null : Encoding.UTF8.GetString(data, 0, data.Length);
        }

        public Vector2 GetVector2(string key)
        {
            return GetVector2Or(key, Vector2.zero);
        }

        /// <summary>
        /// Two 4-byte floats at offsets 0 and 4, so the data needs at least 8 bytes.
        /// </summary>
        public Vector2 GetVector2Or(string key, Vector2 defaultValue)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Vector2)
            {
                byte[] data = entries[key].data;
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
            if (entries.ContainsKey(key) && entries[key].type == DataType.Vector3)
            {
                byte[] data = entries[key].data;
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
            if (entries.ContainsKey(key) && entries[key].type == DataType.Vector4)
            {
                byte[] data = entries[key].data;
                return new Vector4(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8), BitConverter.ToSingle(data, 12));
            }
            return defaultValue;
        }

        public Bounds GetBounds(string key)
        {
            return GetBoundsOr(key, default(Bounds));
        }

        /// <summary>
        /// Six floats, center then full size, 24 bytes in all.
        /// </summary>
        public Bounds GetBoundsOr(string key, Bounds defaultValue)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Bounds)
            {
                byte[] data = entries[key].data;
                Vector3 center = new Vector3(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8));
                Vector3 size = new Vector3(BitConverter.ToSingle(data, 12), BitConverter.ToSingle(data, 16), BitConverter.ToSingle(data, 20));
                return new Bounds(center, size);
            }
            return defaultValue;
        }

        /// <summary>
        /// The default is black with alpha 1, unlike the zero defaults of the vector getters.
        /// </summary>
        public Color GetColor(string key)
        {
            return GetColorOr(key, Color.black);
        }

        public Color GetColorOr(string key, Color defaultValue)
        {
            if (entries.ContainsKey(key) && entries[key].type == DataType.Color)
            {
                byte[] data = entries[key].data;
                return new Color(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, 4), BitConverter.ToSingle(data, 8), BitConverter.ToSingle(data, 12));
            }
            return defaultValue;
        }

        /// <summary>
        /// The first registration for a UID wins, and later ones are ignored.
        /// </summary>
        private void RegisterObject(string uid, SerializableObject obj)
        {
            if (!serializables.ContainsKey(uid))
            {
                serializables.Add(uid, obj);
            }
        }

        public SerializableObject FindObject(string uid, SerializableObject defaultValue = null)
        {
            if (serializables.ContainsKey(uid))
            {
                return serializables[uid];
            }
            return defaultValue;
        }

        public T GetObject<T>(string key) where T : SerializableObject
        {
            return (T)GetObject(key);
        }

        public SerializableObject GetObject(string key)
        {
            // When the key is itself a Serializable entry, the key is the UID. Otherwise the key's
            // string value is used as a reference: key "a" holding the string "obj7" loads entry
            // "obj7".
            string uid = entries.ContainsKey(key) && entries[key].type == DataType.Serializable ? key : GetString(key, null);
            if (string.IsNullOrEmpty(uid))
            {
                throw new SerializationException(this, "Can't unserialize \"" + key + "\": empty UID value");
            }
            if (serializables.ContainsKey(uid))
            {
                return serializables[uid];
            }
            if (entries.ContainsKey(uid) && entries[uid].type == DataType.Serializable)
            {
                DataEntry entry = entries[uid];
                SerializableObject obj = null;
                // A stored valueType is created with its parameterless constructor. Otherwise the
                // factory receives the UID and the stored type name.
                if (entry.valueType != null)
                {
                    obj = (SerializableObject)Activator.CreateInstance(entry.valueType);
                }
                else if (factory != null)
                {
                    obj = factory(uid, entry.typeName);
                }
                if (obj == null)
                {
                    throw new Exception("Can't unserialize " + entry.typeName + ": Type not found and factory == null");
                }
                RegisterObject(uid, obj);
                // The child reader takes this reader as parent, shares the factory, and sees the
                // same serializables registry through the base.
                obj.Deserialize(uid, new DataReader(entry.data, this));
                return obj;
            }
            throw new SerializationException(this, "Can't unserialize \"" + key + "\": UID=\"" + uid + "\" content not found");
        }

        /// <summary>
        /// Boxes the value according to its stored type. Bytes and Double entries are not in the
        /// switch and return defaultValue.
        /// </summary>
        public object GetValue(string key, object defaultValue = null)
        {
            if (HasKey(key))
            {
                switch (entries[key].type)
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

        /// <summary>
        /// Receives the UID and the stored type name, and returns a new instance or null.
        /// </summary>
        public delegate SerializableObject ObjectFactory(string uid, string typeName);
    }
}
