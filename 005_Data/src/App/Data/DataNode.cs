using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

namespace App.Data {

  /// <summary>
  /// Class for storing fast retrievable data.
  /// </summary>
  public class DataNode {

    /// <summary>
    /// Signature of Storage
    /// </summary>
    const String Signature = "SO2";

    /// <summary>
    /// First marker byte
    /// </summary>
    const byte StartMarker = 0xA0; // 160

    /// <summary>
    /// End marker byte
    /// </summary>
    const byte EndMarker = 0xB0; // 176

    ///////////////////////////////////
    // All possible fields in storage
    ///////////////////////////////////

    /// <summary>
    /// Has children of type Int32
    /// </summary>
    const int HasInts = 1 << 0;

    /// <summary>
    /// Has children array of type Int32 
    /// </summary>
    const int HasIntList = 1 << 1;

    /// <summary>
    /// Has children of type float
    /// </summary>
    const int HasFloats = 1 << 2;

    /// <summary>
    /// Has children array of type float
    /// </summary>
    const int HasFloatList = 1 << 3;

    /// <summary>
    /// Has children of type bool
    /// </summary>
    const int HasBools = 1 << 4;

    /// <summary>
    /// Has children array of type bool
    /// </summary>
    const int HasBoolList = 1 << 5;

    /// <summary>
    /// Has children of type string
    /// </summary>
    const int HasStrings = 1 << 6;

    /// <summary>
    /// Has children array of type string
    /// </summary>
    const int HasStringList = 1 << 7;

    /// <summary>
    /// Has children of type DataNode
    /// </summary>
    const int HasNodes = 1 << 8;

    /// <summary>
    /// Has children array of type DataNode
    /// </summary>
    const int HasNodeList = 1 << 9;

    /// <summary>
    /// Has bytes array
    /// </summary>
    const int HasBlob = 1 << 10;

    /// <summary>
    /// Have stamp
    /// </summary>
    const int HasLong = 1 << 11;

    /// <summary>
    /// Have number
    /// </summary>
    const int HasDouble = 1 << 12;

    /// <summary>
    /// Dictionary of keys with links to values of type Int32.
    /// </summary>
    public readonly NamedValues<int>       IntFields = new NamedValues<int>();

    /// <summary>
    /// Dictionary of keys with links to values of type float.
    /// </summary>
    public readonly NamedValues<float>     FloatFields = new NamedValues<float>();

    /// <summary>
    /// Dictionary of keys with links to values of type bool.
    /// </summary>
    public readonly NamedValues<bool>      BoolFields = new NamedValues<bool>();

    /// <summary>
    /// Dictionary of keys with links to values of type String.
    /// </summary>
    public readonly NamedValues<String>    StringFields = new NamedValues<String>();

    /// <summary>
    /// Dictionary of keys with links to values of type DataNode.
    /// </summary>
    public readonly NamedValues<DataNode>  NodeFields = new NamedValues<DataNode>();

    /// <summary>
    /// List of values of type Int32.
    /// </summary>
    public readonly ValueList<int>       IntLists = new ValueList<int>();

    /// <summary>
    /// List of values of type float.
    /// </summary>
    public readonly ValueList<float>     FloatLists = new ValueList<float>();

    /// <summary>
    /// List of values of type bool.
    /// </summary>
    public readonly ValueList<bool>      BoolLists = new ValueList<bool>();

    /// <summary>
    /// List of values of type String.
    /// </summary>
    public readonly ValueList<String>    StringLists = new ValueList<String>();

    /// <summary>
    /// List of values of type DataNode.
    /// </summary>
    public readonly ValueList<DataNode>  NodeLists = new ValueList<DataNode>();

    /// <summary>
    /// Bytes array
    /// </summary>
    public byte[]                 Blob = null;

    /// <summary>
    /// Stamp
    /// </summary>
    public long                   LongValue = 0;

    /// <summary>
    /// Number
    /// </summary>
    public double?                DoubleValue = null;

    /// <summary>
    /// Set value of type Int32 by key
    /// </summary>
    /// <param name="name">Name of value</param>
    /// <param name="value">Value.</param>
    public DataNode SetInt(String name, int value) {
      IntFields[name] = value;
      // Each setter returns the node itself so calls can be chained.
      return this;
    }

    /// <summary>
    /// Set value of type float by key
    /// </summary>
    /// <param name="name">Name of value</param>
    /// <param name="value">Value.</param>
    public DataNode SetFloat(String name, float value) {
      FloatFields[name] = value;
      return this;
    }

    /// <summary>
    /// Set value of type bool by key
    /// </summary>
    /// <param name="name">Name of value</param>
    /// <param name="value">Value.</param>
    public DataNode SetBool(String name, bool value) {
      BoolFields[name] = value;
      return this;
    }

    /// <summary>
    /// Set value of type String by key
    /// </summary>
    /// <param name="name">Name of value</param>
    /// <param name="value">Value.</param>
    public DataNode SetString(String name, String value) {
      // A null key is ignored by NamedValues, so the value is not stored.
      StringFields[name] = value;
      return this;
    }

    /// <summary>
    /// Set value of type DataNode by key
    /// </summary>
    /// <param name="name">Name of value</param>
    /// <param name="value">Value.</param>
    public DataNode SetNode(String name, DataNode value) {
      NodeFields[name] = value;
      return this;
    }

    /// <summary>
    /// Set empty storage by key
    /// </summary>
    /// <param name="name">Name</param>
    public DataNode CreateChild(String name) {
      var storage = new DataNode();
      NodeFields[name] = storage;
      return storage;
    }

    /// <summary>
    /// Set vector3 by keys
    /// </summary>
    /// <param name="vector">Vector3</param>
    public DataNode SetVector3(UnityEngine.Vector3 vector) {
      // Stored as three float fields named "x", "y" and "z".
      FloatFields["x"] = vector.x;
      FloatFields["y"] = vector.y;
      FloatFields["z"] = vector.z;
      return this;
    }

    /// <summary>
    /// Set vector3 by key
    /// </summary>
    /// <param name="name">Name</param>
    /// <param name="vector">Vector3</param>
    public DataNode CreateVector3Child(String name, UnityEngine.Vector3 vector) {
      var storage = new DataNode();
      storage.FloatFields["x"] = vector.x;
      storage.FloatFields["y"] = vector.y;
      storage.FloatFields["z"] = vector.z;
      NodeFields[name] = storage;
      return storage;
    }

    /// <summary>
    /// Copies vector3 values to array in storage.
    /// </summary>
    /// <param name="vectors">Vectors3</param>
    public DataNode SetVector3List(IEnumerable<UnityEngine.Vector3> vectors) {
      // Replaces the whole float list; vectors are stored flat, so two vectors give six floats.
      FloatLists.Clear();
      foreach (var vector in vectors) {
        FloatLists.Add(vector.x);
        FloatLists.Add(vector.y);
        FloatLists.Add(vector.z);
      }
      return this;
    }

    /// <summary>
    /// Adds a new child to the node list
    /// </summary>
    public DataNode AddChild() {
      var data = new DataNode();
      NodeLists.Add(data);
      return data;
    }

    /// <summary>
    /// Copy bytes array to storage
    /// </summary>
    /// <param name="bytes">Bytes array</param>
    public DataNode SetBlob(byte[] bytes) {
      Blob = bytes;
      return this;
    }

    /// <summary>
    /// Save stamp
    /// </summary>
    /// <param name="stamp">Stamp.</param>
    public DataNode SetLong(Int64 stamp) {
      // Zero is the unset value: a long of 0 is not written and reads back as 0.
      LongValue = stamp;
      return this;
    }

    /// <summary>
    /// Save number
    /// </summary>
    /// <param name="number">Number.</param>
    public DataNode SetDouble(double number) {
      DoubleValue = number;
      return this;
    }

    /// <summary>
    /// Write StorageData to byte array
    /// </summary>
    /// <returns>The bytes.</returns>
    public static byte[] Serialize(DataNode root) {
      // Gathers every reachable node and field key once; shared or cyclic nodes appear a single
      // time.
      HashSet<String> allStrings = new HashSet<String>();
      HashSet<DataNode> allNodes = new HashSet<DataNode>();
      if (root != null) root.Collect(allStrings, allNodes);

      Dictionary<String, int> stringIndexes = new Dictionary<String, int>();
      Dictionary<DataNode, int> nodeIndexes = new Dictionary<DataNode, int>();
      List<String> strings = new List<String>();
      List<DataNode> nodes = new List<DataNode>();

      int stringIndex = 0;
      foreach (String s in allStrings) {
        strings.Add(s);
        // The index is the position in the string table written below; keys are stored as these
        // indexes.
        stringIndexes[s] = stringIndex++;
      }

      int nodeIndex = 0;
      foreach (DataNode node in allNodes) {
        nodes.Add(node);
        nodeIndexes[node] = nodeIndex++;
      }

      byte[] result;
      using (MemoryStream stream = new MemoryStream()) {
        BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
        writer.Write(Signature);
        writer.Write(strings.Count); foreach (var s in strings) writer.Write(s); writer.Write(StartMarker);

        // -1 marks a null root; with a null root the node table is empty.
        writer.Write(root == null ? -1 : nodeIndexes[root]);
        writer.Write(nodes.Count);
        // Each node refers to children by index, so all nodes can be written flat before any child
        // is rebuilt.
        foreach (var node in nodes) node.Write(writer, strings, stringIndexes, nodes, nodeIndexes);
        writer.Write(EndMarker);
        result = stream.ToArray();
      }
      return result;
    }

    /// <summary>
    /// Save storage to binary writer
    /// </summary>
    /// <param name="writer">Binary writer</param>
    /// <param name="strings">All strings</param>
    /// <param name="stringIndexes">Indexes of strings</param>
    /// <param name="nodes">All nodes</param>
    /// <param name="nodeIndexes">Indexes of nodes</param>
    void Write(BinaryWriter writer, List<String> strings, Dictionary<String, int> stringIndexes, List<DataNode> nodes, Dictionary<DataNode, int> nodeIndexes) {
      // One flag bit per non-empty part; the reader relies on these bits to know which sections
      // follow.
      var flags = (IntFields.Count > 0 ? HasInts : 0)
             | (IntLists.Count > 0 ? HasIntList : 0)
             | (FloatFields.Count > 0 ? HasFloats : 0)
             | (FloatLists.Count > 0 ? HasFloatList : 0)
             | (BoolFields.Count > 0 ? HasBools : 0)
             | (BoolLists.Count > 0 ? HasBoolList : 0)
             | (StringFields.Count > 0 ? HasStrings : 0)
             | (StringLists.Count > 0 ? HasStringList : 0)
             | (NodeFields.Count > 0 ? HasNodes : 0)
             | (NodeLists.Count > 0 ? HasNodeList : 0)
             | (Blob == null ? 0 : HasBlob)
             | (LongValue != 0 ? HasLong : 0);

      // The flags fit in 13 bits, so the header is written as a 16-bit value.
      short header = (short)(flags
            | (DoubleValue == null ? 0 : HasDouble));
      writer.Write(header);

      // Sections must stay in this exact order, since the reader reads them in the same order and
      // has no tags.
      if (IntFields.Count > 0) {
        writer.Write(IntFields.Count);
        foreach (var pair in IntFields) {
          writer.Write(stringIndexes[pair.Key]);
          writer.Write(pair.Value);
        }
      }

      if (IntLists.Count > 0) {
        writer.Write(IntLists.Count);
        foreach (var item in IntLists) writer.Write(item);
      }

      if (FloatFields.Count > 0) {
        writer.Write(FloatFields.Count);
        foreach (var pair in FloatFields) {
          writer.Write(stringIndexes[pair.Key]);
          writer.Write(pair.Value);
        }
      }

      if (FloatLists.Count > 0) {
        writer.Write(FloatLists.Count);
        foreach (var item in FloatLists) writer.Write(item);
      }

      if (BoolFields.Count > 0) {
        writer.Write(BoolFields.Count);
        foreach (var pair in BoolFields) {
          writer.Write(stringIndexes[pair.Key]);
          writer.Write(pair.Value);
        }
      }

      if (BoolLists.Count > 0) {
        writer.Write(BoolLists.Count);
        foreach (var item in BoolLists) writer.Write(item);
      }

      if (StringFields.Count > 0) {
        writer.Write(StringFields.Count);
        foreach (var pair in StringFields) {
          writer.Write(stringIndexes[pair.Key]);
          // A leading byte of 0 or 1 tells null apart from the empty string.
          writer.Write(pair.Value == null ? (byte)0 : (byte)1);
          if (pair.Value != null) writer.Write(pair.Value);
        }
      }

      if (StringLists.Count > 0) {
        writer.Write(StringLists.Count);
        foreach (var item in StringLists) {
          writer.Write(item == null ? (byte)0 : (byte)1);
          if (item != null) writer.Write(item);
        }
      }

      if (NodeFields.Count > 0) {
        writer.Write(NodeFields.Count);
        foreach (var pair in NodeFields) {
          writer.Write(stringIndexes[pair.Key]);
          // Child nodes are written as node-table indexes, with -1 for null.
          writer.Write(pair.Value == null ? -1 : nodeIndexes[pair.Value]);
        }
      }

      if (NodeLists.Count > 0) {
        writer.Write(NodeLists.Count);
        foreach (var item in NodeLists) {
          writer.Write(item == null ? -1 : nodeIndexes[item]);
        }
      }

      if (Blob != null) {
        writer.Write(Blob.Length);
        writer.Write(Blob);
      }

      // Written only when it is non-zero, matching the HasLong flag.
      if (LongValue != 0) writer.Write(LongValue);
      if (DoubleValue != null) writer.Write(DoubleValue.Value);
    }

    /// <summary>
    /// Stops at nodes already seen, which keeps cycles from recursing forever.
    /// </summary>
    void Collect(HashSet<String> strings, HashSet<DataNode> nodes) {
      if (nodes.Contains(this)) return;
      nodes.Add(this);

      foreach (var pair in IntFields) strings.Add(pair.Key);
      foreach (var pair in FloatFields) strings.Add(pair.Key);
      foreach (var pair in BoolFields) strings.Add(pair.Key);
      foreach (var pair in StringFields) strings.Add(pair.Key);
      foreach (var pair in NodeFields) {
        strings.Add(pair.Key);
        if (pair.Value != null) pair.Value.Collect(strings, nodes);
      }
      // Lists are walked only for child nodes; list items are not keys, so they add no strings.
      foreach (var item in NodeLists) if (item != null) item.Collect(strings, nodes);
    }

    /// <summary>
    /// Load storage from bytes array
    /// </summary>
    /// <param name="bytes">Bytes array</param>
    public static DataNode Deserialize(byte[] bytes) {
      String error;
      return DeserializeWithError(bytes, out error);
    }

    /// <summary>
    /// Load storage from bytes array
    /// </summary>
    /// <param name="bytes">Bytes array</param>
    /// <param name="error">Error description or null</param>
    public static DataNode DeserializeWithError(byte[] bytes, out String error) {
      error = null;
      // Null or empty input returns null with an error instead of throwing.
      if (bytes == null || bytes.Length == 0) {
        error = "Bytes is empty";
        return null;
      }
      try {
        MemoryStream stream = new MemoryStream(bytes);
        BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);

        // signature
        String signature = reader.ReadString();
        // The signature string is checked first, so data in another layout is rejected before
        // anything else is read.
        if (signature != Signature) {
          error = "Incorrect version: " + signature + ", expected: " + Signature;
          return null;
        }

        // all strings
        List<String> strings = new List<String>();
        int stringCount = reader.ReadInt32();
        for (int i = 0; i < stringCount; i++) {
          strings.Add(reader.ReadString());
        }

        // start marker
        byte startMarker = reader.ReadByte();
        // The start marker checks that the string table was read with the expected length.
        if (startMarker != StartMarker) {
          error = "Uncorrect marker: " + startMarker + ", expected: " + StartMarker;
          return null;
        }

        // root index
        int rootIndex = reader.ReadInt32();

        // nodes
        List<DataNode> nodes = new List<DataNode>();
        int nodeCount = reader.ReadInt32();
        // All nodes are created first, so index references, including forward ones and cycles, can
        // resolve while fields are read.
        for (int i = 0; i < nodeCount; i++) {
          nodes.Add(new DataNode());
        }

        {
          for (int n = 0; n < nodeCount; n++) {
            var node = nodes[n];

            // The header read here is the 16-bit flags written by Write.
            var flags = (int)reader.ReadInt16();

            // int fields
            if ((flags & HasInts) > 0) {
              int count = reader.ReadInt32();
              for (int i = 0; i < count; i++) {
                // An out-of-range index throws, and the catch below turns that into an error and a
                // null result.
                String key = strings[reader.ReadInt32()];
                node.IntFields[key] = reader.ReadInt32();
              }
            }

            // int list
            if ((flags & HasIntList) > 0) {
              int count = reader.ReadInt32();
              node.IntLists.Clear();
              for (int i = 0; i < count; i++) {
                node.IntLists.Add(reader.ReadInt32());
              }
            }

            // float fields
            if ((flags & HasFloats) > 0) {
              int count = reader.ReadInt32();
              for (int i = 0; i < count; i++) {
                String key = strings[reader.ReadInt32()];
                node.FloatFields[key] = reader.ReadSingle();
              }
            }

            // float list
            if ((flags & HasFloatList) > 0) {
              int count = reader.ReadInt32();
              node.FloatLists.Clear();
              for (int i = 0; i < count; i++) {
                node.FloatLists.Add(reader.ReadSingle());
              }
            }

            // bool fields
            if ((flags & HasBools) > 0) {
              int count = reader.ReadInt32();
              for (int i = 0; i < count; i++) {
                String key = strings[reader.ReadInt32()];
                node.BoolFields[key] = reader.ReadBoolean();
              }
            }

            // bool list
            if ((flags & HasBoolList) > 0) {
              int count = reader.ReadInt32();
              node.BoolLists.Clear();
              for (int i = 0; i < count; i++) {
                node.BoolLists.Add(reader.ReadBoolean());
              }
            }

            // string fields
            if ((flags & HasStrings) > 0) {
              int count = reader.ReadInt32();
              for (int i = 0; i < count; i++) {
                String key = strings[reader.ReadInt32()];
                // Any byte other than 1 reads as null with no string after it.
                node.StringFields[key] = reader.ReadByte() != (byte)1 ? null : reader.ReadString();
              }
            }

            // string list
            if ((flags & HasStringList) > 0) {
              int count = reader.ReadInt32();
              node.StringLists.Clear();
              for (int i = 0; i < count; i++) {
                node.StringLists.Add(reader.ReadByte() != (byte)1 ? null : reader.ReadString());
              }
            }

            // node fields
            if ((flags & HasNodes) > 0) {
              int count = reader.ReadInt32();
              for (int i = 0; i < count; i++) {
                String key = strings[reader.ReadInt32()];
                int index = reader.ReadInt32();
                // Links to the shared node objects, so the shared and cyclic structure is
                // restored.
                node.NodeFields[key] = index == -1 ? null : nodes[index];
              }
            }

            // node list
            if ((flags & HasNodeList) > 0) {
              int count = reader.ReadInt32();
              node.NodeLists.Clear();
              for (int i = 0; i < count; i++) {
                int index = reader.ReadInt32();
                node.NodeLists.Add(index == -1 ? null : nodes[index]);
              }
            }

            // bytes
            if ((flags & HasBlob) > 0) {
              int length = reader.ReadInt32();
              node.Blob = reader.ReadBytes(length);
            } else {
              node.Blob = null;
            }

            // stamp
            if ((flags & HasLong) > 0) {
              node.LongValue = reader.ReadInt64();
            } else {
              node.LongValue = 0;
            }

            // number
            if ((flags & HasDouble) > 0) {
              node.DoubleValue = reader.ReadDouble();
            } else {
              node.DoubleValue = null;
            }
          }
        }

        // end marker
        byte endMarker = reader.ReadByte();
        // A wrong end marker means the node data did not read back to its exact length.
        if (endMarker != EndMarker) {
          error = "Uncorrect marker: " + endMarker + ", expected: " + EndMarker;
          return null;
        }
        // -1 gives a null root even when the data is valid.
        return rootIndex == -1 ? null : nodes[rootIndex];
      } catch (Exception exception) {
        // Any read failure, such as a truncated stream or a bad index, becomes an error text, and
        // the method returns null.
        error = "Exception: " + exception;
      }
      return null;
    }

    /// <summary>
    /// Dictionary with safe access by key
    /// </summary>
    public class NamedValues<TValue> : Dictionary<String, TValue> {

      new public TValue this[String key] {
        get {
          TValue value;
          // A null or missing key reads as the type's default, for example 0, false or null,
          // instead of throwing.
          return key != null && TryGetValue(key, out value) ? value : default(TValue);
        }
        set {
          // Writes with a null key are ignored.
          if (key != null) base[key] = value;
        }
      }
    }

    /// <summary>
    /// Dynamic array
    /// </summary>
    public class ValueList<TItem> : List<TItem> {

      /// <summary>
      /// Gets or changes the value.
      /// </summary>
      /// <param name="index">Index.</param>
      new public TItem this[int index] {
        get {
          // Reading past the end gives the default; a negative index still goes to the base list
          // and throws.
          return index < Count ? base[index] : default(TItem);
        }
        set {
          int count = Count;
          if (index < count) {
            base[index] = value;
          } else {
            // Writing past the end pads with defaults; for example, setting index 3 on an empty
            // list adds three defaults and then the value.
            for (int i = count; i < index; i++)
              Add(default(TItem));
            Add(value);
          }
        }
      }
    }
  }
}
