/*
 * Collects typed values under string keys. Each Write method turns its value into bytes and adds
 * an entry through set, and the inherited ToBytes then produces the output. WriteObject chooses a
 * method from the runtime type. Strings go into the shared string table and only their indices are
 * stored. A nested object is stored once under its guid and otherwise referenced by guid. A second
 * write under the same key throws, because set uses Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Backends
{
    public class DataWriter : DataSerializer
    {
        public DataWriter()
            : base()
        {
            entryVersion = CurrentVersion;
        }

        public DataWriter(DataSerializer original)
            : base(original)
        {
            // Entries are written at the current version even when the original was loaded from
            // older data.
            entryVersion = CurrentVersion;
        }

        /// <summary>
        /// A null value writes nothing. Primitives and Unity structs must match the type exactly.
        /// Any SerializableObject or byte[] is accepted, and any other type throws
        /// SerializationException.
        /// </summary>
        public void WriteObject(string key, object value)
        {
            if (value == null) return;

            Type valueType = value.GetType();

            if (valueType == typeof(int))
            {
                WriteInt (key, (int)value);
            }
            else if (valueType == typeof(long))
            {
                WriteLong (key, (long)value);
            }
            else if (valueType == typeof(string))
            {
                WriteString (key, (string)value);
            }
            else if (valueType == typeof(bool))
            {
                WriteBool (key, (bool)value);
            }
            else if (valueType == typeof(double))
            {
                WriteDouble (key, (double)value);
            }
            else if (valueType == typeof(float))
            {
                WriteFloat (key, (float)value);
            }
            else if (valueType == typeof(Vector2))
            {
                WriteVector2 (key, (Vector2)value);
            }
            else if (valueType == typeof(Vector3))
            {
                WriteVector3 (key, (Vector3)value);
            }
            else if (valueType == typeof(Vector4))
            {
                WriteVector4 (key, (Vector4)value);
            }
            else if (valueType == typeof(Bounds))
            {
                WriteBounds (key, (Bounds)value);
            }
            else if (valueType == typeof(Color))
            {
                WriteColor (key, (Color)value);
            }
            else if (value is SerializableObject)
            {
                WriteSerializable (key, (SerializableObject)value);
            }
            else if (value is byte[])
            {
                WriteBytes(key, (byte[])value);
            }
            else
            {
                throw new SerializationException(this, "Invalid type to serialize: " + valueType);
            }
        }

        public void WriteBytes(string key, byte[] value)
        {
            set(key, DataType.Bytes, null, value);
        }

        public void WriteInt(string key, int value)
        {
            set(key, DataType.Int, null, DataEntry.EncodeInt(value));
        }

        public void WriteLong(string key, long value)
        {
            set(key, DataType.Long, null, DataEntry.EncodeLong(value));
        }

        /// <summary>
        /// The entry stores only the table index as an EncodeInt value. For example, the first
        /// write of "x" adds it at index 0 and stores 01 00, and any later write of "x" under
        /// another key reuses index 0. null is stored as -1.
        /// </summary>
        public void WriteString(string key, string value)
        {
            int stringIndex = -1;
            if (value != null)
            {
                if (!stringIndices.ContainsKey(value))
                {
                    stringTable.Add(value);
                    stringIndex = stringTable.Count - 1;
                    stringIndices.Add(value, stringIndex);
                }
                else
                {
                    stringIndex = stringIndices[value];
                }
            }
            set(key, DataType.String, null, DataEntry.EncodeInt(stringIndex));
        }

        public void WriteBool(string key, bool value)
        {
            set(key, DataType.Bool, null, System.BitConverter.GetBytes(value));
        }

        public void WriteFloat(string key, float value)
        {
            set(key, DataType.Float, null, System.BitConverter.GetBytes(value));
        }

        /// <summary>
        /// The key holds the object's guid as a string reference. Only the first time a guid is
        /// seen is the object itself serialized and stored under the guid.
        /// </summary>
        public void WriteSerializable(string key, SerializableObject value)
        {
            if (value == null) return;

            WriteString(key, value.guid());

            if (!serializables.ContainsKey(value.guid()))
            {
                string guid = value.guid();
                // The object is registered before it is serialized, so any reference back to it
                // during serialize only writes the guid and does not recurse.
                serializables.Add(guid, value);

                // The nested writer shares the registry and string table but has useHeader false.
                // Its bytes therefore carry no per-entry prefix, and new strings land in the
                // shared table that ToBytes puts in the header.
                DataWriter refs = new DataWriter(this);
                value.serialize(refs);
                set(guid, DataType.Serializable, value.GetType(), refs.ToBytes());
            }
        }

        public void WriteDouble(string key, double value)
        {
            set(key, DataType.Double, null, System.BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Two 4-byte floats, x then y: 8 bytes.
        /// </summary>
        public void WriteVector2(string key, Vector2 value)
        {
            var parts = new List<byte[]>
            {
                BitConverter.GetBytes(value.x),
                BitConverter.GetBytes(value.y)
            };

            set(key, DataType.Vector2, null, Concatenate(parts));
        }

        public void WriteVector3(string key, Vector3 value)
        {
            var parts = new List<byte[]>
            {
                BitConverter.GetBytes(value.x),
                BitConverter.GetBytes(value.y),
                BitConverter.GetBytes(value.z)
            };

            set(key, DataType.Vector3, null, Concatenate(parts));
        }

        public void WriteVector4(string key, Vector4 value)
        {
            var parts = new List<byte[]>
            {
                BitConverter.GetBytes(value.x),
                BitConverter.GetBytes(value.y),
                BitConverter.GetBytes(value.z),
                BitConverter.GetBytes(value.w)
            };

            set(key, DataType.Vector4, null, Concatenate(parts));
        }

        /// <summary>
        /// Six floats, the center then the size: 24 bytes. Extents and min or max are not stored.
        /// </summary>
        public void WriteBounds(string key, Bounds value)
        {
            var parts = new List<byte[]>
            {
                BitConverter.GetBytes(value.center.x),
                BitConverter.GetBytes(value.center.y),
                BitConverter.GetBytes(value.center.z),
                BitConverter.GetBytes(value.size.x),
                BitConverter.GetBytes(value.size.y),
                BitConverter.GetBytes(value.size.z)
            };

            set(key, DataType.Bounds, null, Concatenate(parts));
        }

        /// <summary>
        /// r, g, b and a as 4-byte floats: 16 bytes.
        /// </summary>
        public void WriteColor(string key, Color color)
        {
            var bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(color.r));
            bytes.AddRange(BitConverter.GetBytes(color.g));
            bytes.AddRange(BitConverter.GetBytes(color.b));
            bytes.AddRange(BitConverter.GetBytes(color.a));

            set(key, DataType.Color, null, bytes.ToArray());
        }

        private void set(string key, DataType data_type, Type type, byte[] bytes)
        {
            entries.Add(key, new DataEntry(entryVersion, this)
            {
                key = key,
                type = data_type,
                valueType = type,
                data = bytes
            });
        }

        /// <summary>
        /// Copies the arrays end to end in list order. An empty list gives an empty array.
        /// </summary>
        public static byte[] Concatenate(List<byte[]> value)
        {
            var len = value.Sum(GetLength);
            var res = new byte[len];
            int cur = 0;
            foreach (var b in value)
            {
                Array.Copy(b, 0, res, cur, b.Length);
                cur += b.Length;
            }
            return res;
        }

        private static int GetLength(byte[] value)
        {
            return value.Length;
        }
    }
}
