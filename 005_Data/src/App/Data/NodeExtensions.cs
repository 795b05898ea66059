/*
 * Reads typed values from a DataNode without first checking the node for null. A null node yields
 * a neutral result: zero, false, null, Vector3.zero or a shared empty sequence. The keyed readers
 * look up one of the node's per-type dictionaries by name, and the point and list readers work on
 * its per-type lists. Describe walks the node recursively and builds a one-line text dump of it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace App.Data {
    public static class NodeExtensions {
        /// <summary>
        /// One shared empty sequence per element type is returned by the list getters for a null
        /// node, so callers can enumerate the result without their own null check.
        /// </summary>
        private static IEnumerable<int> emptyInts = new List<int>();
        private static IEnumerable<float> emptyFloats = new List<float>();
        private static IEnumerable<string> emptyStrings = new List<string>();
        private static IEnumerable<DataNode> emptyNodes = new List<DataNode>();
        private static IEnumerable<bool> emptyBools = new List<bool>();

        /// <summary>
        /// The plain readers give a null node the type's default (0, 0f, null, false); a non-null
        /// node goes straight to the dictionary indexer.
        /// </summary>
        public static int GetInt (this DataNode node, string key) { return node == null ? 0 : node.IntFields[key]; }
        /// <summary>
        /// The OrDefault readers return the fallback both for a null node and for a missing key,
        /// while the plain readers leave a missing key to the indexer's default.
        /// </summary>
        public static int GetIntOrDefault (this DataNode node, string key, int fallback) { int value; return node == null ? fallback : (node.IntFields.TryGetValue (key, out value) ? value : fallback); }
        public static float GetFloat (this DataNode node, string key) { return node == null ? 0 : node.FloatFields[key]; }
        public static float GetFloatOrDefault (this DataNode node, string key, float fallback) { float value; return node == null ? fallback : (node.FloatFields.TryGetValue (key, out value) ? value : fallback); }
        public static string GetString (this DataNode node, string key) { return node == null ? null : node.StringFields[key]; }
        public static string GetStringOrDefault (this DataNode node, string key, string fallback) { string value; return node == null ? fallback : (node.StringFields.TryGetValue (key, out value) ? value : fallback); }
        public static DataNode GetNode (this DataNode node, string key) { return node == null ? null : node.NodeFields[key]; }
        public static DataNode GetNodeOrDefault (this DataNode node, string key, DataNode fallback) { DataNode value; return node == null ? fallback : (node.NodeFields.TryGetValue (key, out value) ? value : fallback); }
        public static bool GetBool (this DataNode node, string key) { return node == null ? false : node.BoolFields[key]; }
        public static bool GetBoolOrDefault (this DataNode node, string key, bool fallback) { bool value; return node == null ? fallback : (node.BoolFields.TryGetValue (key, out value) ? value : fallback); }

        /// <summary>
        /// The node itself must hold float fields named x, y and z; GetVector3 instead reads them
        /// from a child node stored under a key.
        /// </summary>
        public static Vector3 AsVector3 (this DataNode node) { return node == null ? Vector3.zero : new Vector3 (node.FloatFields["x"], node.FloatFields["y"], node.FloatFields["z"]); }
        /// <summary>
        /// A missing node or a missing child both give Vector3.zero; axes absent from the child
        /// read as whatever the indexer returns for a missing key.
        /// </summary>
        public static Vector3 GetVector3 (this DataNode node, string key) { var child = node == null ? null : node.NodeFields[key]; return child == null ? Vector3.zero : new Vector3 (child.FloatFields["x"], child.FloatFields["y"], child.FloatFields["z"]); }
        /// <summary>
        /// Groups the node's FloatLists into consecutive triples. The loop runs only while a full
        /// triple remains, so leftovers are dropped: with 7 floats it yields points from indices 0
        /// and 3, then stops at 6 because 8 &lt; 7 fails. As an iterator it is lazy, and the null
        /// check runs on the first MoveNext.
        /// </summary>
        public static IEnumerable<Vector3> EnumeratePoints (this DataNode node) {
            if (node != null) {
                for (int index = 0, count = node.FloatLists.Count; index + 2 < count; index += 3) {
                    yield return new Vector3 (node.FloatLists[index], node.FloatLists[index + 1], node.FloatLists[index + 2]);
                }
            }
        }

        /// <summary>
        /// The Has readers only test whether a key is present, and a null node gives false.
        /// </summary>
        public static bool HasInt (this DataNode node, string key) { return node == null ? false : node.IntFields.ContainsKey (key); }
        public static bool HasFloat (this DataNode node, string key) { return node == null ? false : node.FloatFields.ContainsKey (key); }
        public static bool HasString (this DataNode node, string key) { return node == null ? false : node.StringFields.ContainsKey (key); }
        public static bool HasNode (this DataNode node, string key) { return node == null ? false : node.NodeFields.ContainsKey (key); }
        public static bool HasBool (this DataNode node, string key) { return node == null ? false : node.BoolFields.ContainsKey (key); }
        /// <summary>
        /// Tests the same NodeFields dictionary as HasNode, so the two always agree.
        /// </summary>
        public static bool HasChild (this DataNode node, string key) { return node == null ? false : node.NodeFields.ContainsKey (key); }

        /// <summary>
        /// A null node gives the matching shared empty sequence; otherwise the node's own list
        /// object is returned.
        /// </summary>
        public static IEnumerable<int> GetInts (this DataNode node) { return node == null ? emptyInts : node.IntLists; }
        public static IEnumerable<float> GetFloats (this DataNode node) { return node == null ? emptyFloats : node.FloatLists; }
        public static IEnumerable<string> GetStrings (this DataNode node) { return node == null ? emptyStrings : node.StringLists; }
        public static IEnumerable<DataNode> GetNodes (this DataNode node) { return node == null ? emptyNodes : node.NodeLists; }
        public static IEnumerable<bool> GetBools (this DataNode node) { return node == null ? emptyBools : node.BoolLists; }

        public static byte[] GetBytes (this DataNode node) { return node == null ? null : node.Blob; }
        public static long GetLong (this DataNode node) { return node == null ? 0L : node.LongValue; }
        /// <summary>
        /// DoubleValue is nullable, so both a null node and an unset value read as 0.
        /// </summary>
        public static double GetDouble (this DataNode node) { return node == null || node.DoubleValue == null ? 0d : node.DoubleValue.Value; }

        /// <summary>
        /// Builds "{...}" in a fixed order: scalar fields (int, float, bool, string), nested node
        /// fields as key=Describe(child), then typed lists, the bracketed node list, the blob
        /// length, long and double. For example, a node with int field a=1 and float list 2, 3
        /// gives "{a:int=1, [2, 3]:float}", and an empty node gives "{}".
        /// </summary>
        public static string Describe (this DataNode node) {
            if (node == null) { return "null"; }
            string text = "";
            AppendFields<int> (ref text, node.IntFields, "int");
            AppendFields<float> (ref text, node.FloatFields, "float");
            AppendFields<bool> (ref text, node.BoolFields, "bool");
            AppendFields<string> (ref text, node.StringFields, "string");
            var nested = "";
            // Nested node fields carry no type tag. Each value is described recursively, so a null
            // child prints as "null".
            foreach (var entry in node.NodeFields) { nested += (nested == "" ? "" : ", ") + entry.Key + "=" + Describe (entry.Value); }
            if (nested != "") { text += (text == "" ? "" : ", ") + nested; }
            AppendList<int> (ref text, node.IntLists, "int");
            AppendList<float> (ref text, node.FloatLists, "float");
            AppendList<bool> (ref text, node.BoolLists, "bool");
            AppendList<string> (ref text, node.StringLists, "string");
            var children = "";
            foreach (var child in node.NodeLists) { children = children + (children == "" ? "" : ", ") + Describe (child); }
            if (children != "") { text += (text == "" ? "" : ", ") + "[" + children + "]"; }
            // Only the blob's length is shown, never its bytes.
            if (node.Blob != null) { text += (text == "" ? "" : ", ") + "byte[" + node.Blob.Length + "]=[...]"; }
            // A LongValue of zero is left out, so a zero value and an unset one print the same.
            if (node.LongValue != 0L) { text += (text == "" ? "" : ", ") + "long=" + node.LongValue; }
            if (node.DoubleValue != null) { text += (text == "" ? "" : ", ") + "double=" + node.DoubleValue; }
            return "{" + text + "}";
        }
        /// <summary>
        /// Joins the entries as key:type=value. A null value prints "null", which can only happen
        /// for reference types such as string. An empty dictionary leaves text unchanged, so no
        /// stray separator appears.
        /// </summary>
        private static void AppendFields<T> (ref string text, DataNode.NamedValues<T> fields, string typeName) {
            var part = "";
            foreach (var entry in fields) { 
                part += (part == "" ? "" : ", ") + entry.Key + ":" + typeName + "=" + (entry.Value == null ? "null" : entry.Value + "");
            }
            if (part != "") { text += (text == "" ? "" : ", ") + part; } 
        }
        /// <summary>
        /// Joins the values inside brackets with the type name after them. A null string element
        /// adds nothing, because concatenating null in C# yields an empty string.
        /// </summary>
        private static void AppendList<T> (ref string text, DataNode.ValueList<T> values, string typeName) {
            var part = "";
            foreach (var value in values) { part += (part == "" ? "" : ", ") + value; }
            if (part != "") { text += (text == "" ? "" : ", ") + "[" + part + "]:" + typeName; } 
        }
    }
}
