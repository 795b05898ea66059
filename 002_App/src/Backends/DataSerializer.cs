// ReSharper disable once CheckNamespace

using System.IO;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Backends
{
    /// <summary>
    /// Holds one object's entries by key and the format rules used to write and read them. The guid
    /// registry and the string table can be shared by several serializers through the copy
    /// constructor.
    /// </summary>
    public abstract class DataSerializer
    {
        protected const int FormatMagic = 1163280723;
        /// <summary>
        /// Read rejects any newer version. From version 5 lengths are variable-length ints instead
        /// of fixed 4-byte ints, and from version 7 keys can be string-table indices.
        /// </summary>
        protected const int CurrentVersion = 8;
        protected const string GuidKey = "__guid__";

        protected readonly Dictionary<string, DataEntry> entries = new Dictionary<string, DataEntry>();
        /// <summary>
        /// Objects already written or read, keyed by guid. Lookups here let each object be written
        /// only once.
        /// </summary>
        protected readonly Dictionary<string, SerializableObject> serializables;
        /// <summary>
        /// stringTable and stringIndices are kept as inverses: stringIndices[stringTable[i]] == i.
        /// Every add must update both.
        /// </summary>
        protected readonly List<string> stringTable;
        protected readonly Dictionary<string, int> stringIndices;

        /// <summary>
        /// Version given to entries that carry no header of their own. Load sets it to the version
        /// of the last entry it read.
        /// </summary>
        protected int entryVersion;
        protected bool useHeader;

        /// <summary>
        /// Shared by all instances and only increased, so the first instance gets id 1 and the next
        /// gets 2.
        /// </summary>
        private static long _mCounter = 1;

        private long _m_guid;
        public long GetId()
        {
            return this._m_guid;
        }
        private void SetId(long value)
        {
            this._m_guid = value;
        }

        protected DataSerializer()
        {
            useHeader = true;

            this.SetId(_mCounter++);

            serializables = new Dictionary<string, SerializableObject>();
            stringTable = new List<string>();
            stringIndices = new Dictionary<string, int>();
        }

        /// <summary>
        /// The registry and string table are shared by reference, so strings and objects added
        /// through the copy reach the original. The entries are not shared. useHeader is not set
        /// here and stays false, so a copy writes and reads entries without the magic, version and
        /// flag prefix.
        /// </summary>
        protected DataSerializer(DataSerializer original)
        {
            this.SetId(original.GetId());
            serializables = original.serializables;
            stringTable = original.stringTable;
            stringIndices = original.stringIndices;
            entryVersion = original.entryVersion;
        }

        /// <summary>
        /// Removes only the entries. The string table and the object registry keep their contents.
        /// </summary>
        public void Clear()
        {
            entries.Clear();
        }

        /// <summary>
        /// This first pass writes to a stream that is then thrown away. Its only effect is that
        /// WriteStringKey adds every key and type name to stringTable, which getCustomHeader must
        /// hold before the real output is written.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            foreach (var pair in entries)
            {
                pair.Value.Write(ms, true);
            }
            ms.Dispose();

            MemoryStream dataMs = new MemoryStream();
            if (useHeader)
            {
                // The header entry has key "!" and holds the string table as its data. It is
                // written with false so its own key is stored inline and not as a table index.
                DataEntry data = new DataEntry(CurrentVersion, this)
                {
                    key = "!",
                    type = DataType.Bytes,
                    data = getCustomHeader()
                };
                
                data.Write(dataMs, false);
            }

            foreach (var pair in entries)
            {
                pair.Value.Write(dataMs, true);
            }
            
            return dataMs.ToArray();
        }

        /// <summary>
        /// Entries are added to the existing ones. A key that is already present makes
        /// Dictionary.Add throw.
        /// </summary>
        public void Load(byte[] data)
        {
            if (data == null)
            {
                Debug.LogError("DataSerializer::SetData() data == null");
                return;
            }
            MemoryStream ms = new MemoryStream(data);

            if (useHeader)
            {
                // The table is rebuilt from the header, so the indices read below refer to this
                // data and not to earlier contents.
                stringTable.Clear();
                stringIndices.Clear();

                DataEntry header = new DataEntry(this);
                header.Read(ms);

                if (header.GetVersion() >= 7)
                {
                    stringTable.AddRange(getStrings(header.data));
                    for (int i = 0; i < stringTable.Count; i++)
                    {
                        stringIndices.Add(stringTable[i], i);
                    }
                }
                else
                {
                    // Before version 7 there is no header entry, so the stream is rewound and the
                    // first record is read again as an ordinary entry.
                    ms.Position = 0;
                }
            }
            while (ms.Position < ms.Length)
            {
                DataEntry entry;
                if (useHeader)
                {
                    // With useHeader each entry reads its own version from its prefix. Without it,
                    // the entry takes the version of the previous one.
                    entry = new DataEntry(this);
                }
                else
                {
                    entry = new DataEntry(entryVersion, this);
                }

                entry.Read(ms);
                entries.Add(entry.key, entry);

                entryVersion = entry.GetVersion();
            }
        }

        /// <summary>
        /// Reverses getCustomHeader. Each string is a length in the EncodeInt layout followed by
        /// its UTF-8 bytes. For example, "abc" is stored as 01 03 61 62 63: the prefix size is
        /// DecodeLength(0x01)+1 = 2, the length is 3, and the next three bytes are the text.
        /// </summary>
        List<string> getStrings(byte[] bytes)
        {
            List<string> strings = new List<string>();
            if (bytes == null)
            { 
                return strings;
            }
            // Five bytes is the longest EncodeInt output: one flag byte and up to four magnitude
            // bytes.
            byte[] lengthBytes = new byte[5];
            for (int i = 0; i < bytes.Length; )
            {
                int size = DataEntry.DecodeLength(bytes[i]) + 1;
                Array.Clear(lengthBytes, 0, lengthBytes.Length);
                Array.Copy(bytes, i, lengthBytes, 0, size);
                i += size;
                int len = DataEntry.DecodeIntVarint(lengthBytes);
                strings.Add(Encoding.UTF8.GetString(bytes, i, len));
                i += len;
            }
            return strings;
        }

        /// <summary>
        /// Produces the layout that getStrings reads: for each string in table order, its EncodeInt
        /// length followed by its UTF-8 bytes.
        /// </summary>
        byte[] getCustomHeader()
        {
            var bytes = new List<byte[]>();
            foreach (string st in stringTable)
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(st);
                bytes.Add((DataEntry.EncodeInt(utf8.Length)));
                bytes.Add(utf8);
            }

            return DataWriter.Concatenate(bytes);
        }

        protected enum DataType
        {
            Int,
            String,
            Bool,
            Float,
            Serializable,
            Double,
            Long,
            Vector2,
            Vector3,
            Vector4,
            Bounds,
            Bytes,
            Color,
        }

        /// <summary>
        /// One keyed value: the key, a DataType tag, the type name for Serializable values, and the
        /// raw bytes. The version decides which encodings Read expects.
        /// </summary>
        protected class DataEntry
        {
            public const int IntWidth = 4;
            public const int LongWidth = 8;
            public const int MinimumHeaderVersion = 4;

            public string key;
            public DataType type;
            public Type valueType;
            public string typeName;
            public byte[] data;

            private readonly DataSerializer owner;
            private int version;

            public DataEntry(DataSerializer instance)
            {
                owner = instance;
                SetVersion(0);
            }

            public DataEntry(int version, DataSerializer instance)
            {
                owner = instance;
                SetVersion(version);
            }

            public int GetVersion ()
            {
                return version;
            }
            private void SetVersion(int value)
            {
                version = value;
            }

            public void Read(Stream stream)
            {
                // Entries without their own header use the string table from version 7 on. With a
                // header, the flag byte read below decides instead.
                var isUseStringTable = GetVersion() >= 7;

                // Entries before version 4 always start with the magic and version, even when
                // owner.useHeader is false.
                if (owner.useHeader || GetVersion() < 4)
                {
                    int header = ReadInt(stream);
                    if (header != FormatMagic)
                    {
                        throw new SerializationException (null, "Invalid data format: Expected " + FormatMagic + " got " + header);
                    }

                    SetVersion(ReadInt(stream));
                    if (GetVersion () > CurrentVersion)
                    {
                        throw new SerializationException(null, "Invalid data format version: Expected " + CurrentVersion + " got " + GetVersion());
                    }

                    if (GetVersion() >= 7)
                    {
                        isUseStringTable = ReadLen(stream) > 0;
                    }
                }

                key = !isUseStringTable ? ReadString(stream) : ReadStringID(stream);

                type = (DataType)ReadLenFix(stream);
                if (type == DataType.Serializable)
                {
                    typeName = !isUseStringTable ? ReadString(stream) : ReadStringID(stream);
                    // A type name that does not resolve, or that resolves to a type not derived
                    // from SerializableObject, leaves valueType null, and typeName stays set.
                    valueType = Type.GetType(typeName);
                    if (valueType != null && !typeof(SerializableObject).IsAssignableFrom(valueType))
                    {
                        valueType = null;
                    }
                }

                data = ReadBytes(stream);
            }

            string ReadString(Stream stream)
            {
                byte[] bytes = ReadBytes(stream);
                return bytes == null ? null : Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
            string ReadStringID(Stream stream)
            {
                int index = ReadLen(stream);
                // An index of -1 stands for a null string. WriteStringKey writes it as 81 01.
                return index == -1 ? null : owner.stringTable[index];
            }

            byte[] ReadBytes(Stream stream)
            {
                int len = ReadLenFix(stream);
                // A zero or negative length returns null, so an empty array that was written reads
                // back as null.
                if (len > 0)
                {
                    byte[] bytes = new byte[len];
                    stream.Read(bytes, 0, len);
                   return bytes;
                }
                return null;
            }

            /// <summary>
            /// Reads four raw bytes in BitConverter's byte order, matching WriteFixedInt.
            /// </summary>
            static int ReadInt(Stream stream)
            {
                byte[] b = new byte[4];
                stream.Read(b, 0, 4);
                return BitConverter.ToInt32(b, 0);
            }

            /// <summary>
            /// flagByte carries the sign in its top bit. The magnitude bytes are zero-extended to 4
            /// and read with BitConverter.
            /// </summary>
            static int GetLen(byte flagByte, byte[] bytes)
            {
                int sign = ((flagByte & 128) != 128) ? 1 : -1;

                var magnitude = new byte[4];
                // Magnitude bytes are least significant first. Copying them to the start of a
                // zeroed 4-byte array gives the unsigned value.
                Array.Copy(bytes, magnitude, bytes.Length);
                return BitConverter.ToInt32(magnitude, 0) * sign;
            }
            /// <summary>
            /// The low seven bits of a flag byte count the magnitude bytes that follow it, and the
            /// top bit is the sign.
            /// </summary>
            public static int DecodeLength(byte value)
            {
                return value & 127;
            }

            /// <summary>
            /// bytes[0] is the flag byte. For example, 02 2C 01 decodes to 0x012C = 300, and 81 05
            /// decodes to -5.
            /// </summary>
            public static int DecodeIntVarint(byte[] bytes)
            {
                int sign = ((bytes[0] & 128) != 128) ? 1 : -1;

                var magnitude = new byte[4];
                Array.Copy(bytes, 1, magnitude, 0, DecodeLength(bytes[0]));
                return BitConverter.ToInt32(magnitude, 0) * sign;
            }
            /// <summary>
            /// Same layout as DecodeIntVarint with up to eight magnitude bytes, matching
            /// EncodeLong.
            /// </summary>
            public static long DecodeLong(byte[] bytes)
            {
                int sign = ((bytes[0] & 128) != 128) ? 1 : -1;

                var magnitude = new byte[8];
                Array.Copy(bytes, 1, magnitude, 0, DecodeLength(bytes[0]));
                return BitConverter.ToInt64(magnitude, 0) * sign;
            }
            int ReadLen(Stream stream)
            {
                var flagByte = (byte)stream.ReadByte();
                int len = flagByte & 127;
                // Only lengths from 1 to 4 are accepted. This covers every EncodeInt output,
                // because EncodeInt writes at least one magnitude byte.
                if (len < 1 || len > 4)
                {
                    throw new SerializationException(owner, "Can't read int: Value length is incorrect: " + len);
                }
                var bytes = new byte[len];
                stream.Read(bytes, 0, len);
                return GetLen(flagByte, bytes);
            }
            int ReadLenFix(Stream stream)
            {
                // Before version 5, lengths and type tags are fixed 4-byte ints.
                return GetVersion() < 5 ? ReadInt(stream) : ReadLen(stream);
            }

            public void Write(Stream stream, bool useStringTableForKey)
            {
                // With a header, each entry starts with the 4-byte magic, the 4-byte version, and
                // a varint flag that tells Read whether the key is an index into the string table.
                if (owner.useHeader)
                {
                    WriteFixedInt(stream, FormatMagic);
                    WriteFixedInt(stream, CurrentVersion);
                    WriteLen(stream, useStringTableForKey ? 1 : 0);
                }
                if (useStringTableForKey)
                {
                    this.WriteStringKey(stream, key);
                }
                else
                {
                    this.WriteString(stream, key);
                }

                WriteInt(stream, (int)type);
                if (type == DataType.Serializable)
                {
                    if (useStringTableForKey)
                    {
                        // valueType must be set here. A null valueType makes the FullName access
                        // throw.
                        this.WriteStringKey(stream, valueType.FullName);
                    }
                    else
                    {
                        this.WriteString(stream, valueType.FullName);
                    }
                }

                WriteBytes(stream, data);
            }

            void WriteString(Stream stream, string value)
            {
                WriteBytes(stream, Encoding.UTF8.GetBytes(value));
            }
            /// <summary>
            /// Adds a new string to the end of the shared table, or reuses its existing index. null
            /// is written as -1.
            /// </summary>
            void WriteStringKey(Stream stream, string value)
            {
                int index = -1;
                if (value != null)
                {
                    if (!owner.stringIndices.ContainsKey(value))
                    {
                        owner.stringTable.Add(value);
                        index = owner.stringTable.Count - 1;
                        owner.stringIndices.Add(value, index);
                    }
                    else
                    {
                        index = owner.stringIndices[value];
                    }
                }
                WriteLen(stream, index);
            }

            static void WriteBytes(Stream stream, byte[] bytes)
            {
                int len = bytes == null ? 0 : bytes.Length;
                // The length is a varint, which ReadLenFix expects from version 5 on. Zero bytes
                // follow a length of 0.
                WriteInt(stream, len); // size
                if (len > 0)
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            static void WriteInt(Stream stream, int value)
            {
                WriteLen(stream, value);
            }

            /// <summary>
            /// Writes the magnitude in the fewest bytes it fits in, from 1 to 4, after a flag byte
            /// with the count and the sign. For example, 300 gives 02 2C 01 and 0 gives 01 00.
            /// Math.Abs throws OverflowException for int.MinValue.
            /// </summary>
            public static byte[] EncodeInt(int value)
            {
                int abs = Math.Abs(value);
                byte len = 1;
                if (abs > 0xff) len = 2;
                if (abs > 0xffff) len = 3;
                if (abs > 0xffffff) len = 4;
                var bytes = new byte[len + 1];

                var magnitude = BitConverter.GetBytes(abs);

                Array.Copy(magnitude, 0, bytes, 1, len);

                bytes[0] = (byte)(value >= 0 ? len : (byte)(len | 128));
                return bytes;
            }
            /// <summary>
            /// Same scheme with up to eight magnitude bytes. Math.Abs throws OverflowException for
            /// long.MinValue.
            /// </summary>
            public static byte[] EncodeLong(long value)
            {
                long abs = Math.Abs(value);
                byte len = 1;
                if (abs > 0xff) len = 2;
                if (abs > 0xffff) len = 3;
                if (abs > 0xffffff) len = 4;
                if (abs > 0xffffffff) len = 5;
                if (abs > 0xffffffffff) len = 6;
                if (abs > 0xffffffffffff) len = 7;
                if (abs > 0xffffffffffffff) len = 8;
                var bytes = new byte[len + 1];

                var magnitude = BitConverter.GetBytes(abs);

                Array.Copy(magnitude, 0, bytes, 1, len);

                bytes[0] = (byte)(value >= 0 ? len : (byte)(len | 128));
                return bytes;
            }

            static void WriteLen(Stream stream, int value)
            {
                var bytes = EncodeInt(value);
                stream.Write(bytes, 0, bytes.Length);
            }

            /// <summary>
            /// Used only for the magic number and the version, which ReadInt reads back as four raw
            /// bytes.
            /// </summary>
            static void WriteFixedInt(Stream stream, int value)
            {
                byte[] b = WriteForBytes(value);
                stream.Write(b, 0, 4);
            }

            static byte[] WriteForBytes(int value)
            {
                return BitConverter.GetBytes(value);
            }
        }
    }

    /// <summary>
    /// Owner is the serializer that raised the error. It is null for the magic and version checks
    /// in DataEntry.Read.
    /// </summary>
    public class SerializationException : Exception
    {
        DataSerializer owner;

        public SerializationException(DataSerializer serializer, string message)
            : base(message)
        {
            SetOwner(serializer);
        }

        public DataSerializer GetOwner()
        {
            return owner;
        }
        void SetOwner(DataSerializer value)
        {
            owner = value;
        }
    }
}
