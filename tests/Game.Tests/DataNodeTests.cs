/*
 * Tests DataNode, a tree of typed fields, lists and child nodes that Serialize turns into bytes
 * and Deserialize rebuilds. The round-trip tests require a node reached by two paths, or by a
 * cycle, to come back as one object rather than as copies. Bad input must give null plus an error
 * message instead of throwing. The readers work when called on a null node, so they must be
 * extension methods, and they return zero, null, false or an empty sequence when a node or key is
 * absent.
 */
using System.Linq;
using App.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataNodeTests
    {
        [Fact]
        public void TreeWithSharedChildSurvivesSerializeAndDeserialize()
        {
            DataNode root = new DataNode();
            DataNode shared = new DataNode().SetInt("hp", 40).SetString("name", "medic");
            root.SetInt("level", 3).SetString("title", "Squad");
            root.SetNode("first", shared);
            root.CreateChild("second").SetNode("inner", shared);

            // The same shared node sits under "first" and under second/inner, so after the round
            // trip both paths must reach one deserialized object.
            DataNode copy = DataNode.Deserialize(DataNode.Serialize(root));

            Assert.Equal(3, copy.IntFields["level"]);
            Assert.Equal("Squad", copy.StringFields["title"]);
            Assert.Equal(40, copy.NodeFields["first"].IntFields["hp"]);
            Assert.Equal("medic", copy.NodeFields["first"].StringFields["name"]);
            Assert.Same(copy.NodeFields["first"], copy.NodeFields["second"].NodeFields["inner"]);
        }

        [Fact]
        public void EverySetterRoundTripsAndACycleIsKept()
        {
            // Each setter returns the node, so calls chain; SetBlob and SetLong take no key and
            // are read back by GetBytes and GetLong without one.
            DataNode root = new DataNode().SetFloat("speed", 1.5f).SetBool("alive", true).SetBlob(new byte[] { 7, 8 }).SetLong(1234567890123L);
            root.CreateVector3Child("spot", new Vector3(1f, 2f, 3f));
            root.CreateChild("path").SetVector3List(new[] { new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 5f) });
            root.AddChild().SetDouble(2.25);
            // This child points back at root, making a cycle that Serialize must finish on and
            // Deserialize must relink to the copy itself.
            root.AddChild().SetNode("parent", root);
            root.IntLists.Add(5);
            root.StringLists.Add("x");

            DataNode copy = DataNode.Deserialize(DataNode.Serialize(root));

            Assert.Equal(1.5f, copy.GetFloat("speed"));
            Assert.True(copy.GetBool("alive"));
            Assert.Equal(new byte[] { 7, 8 }, copy.GetBytes());
            Assert.Equal(1234567890123L, copy.GetLong());
            Assert.Equal(new Vector3(1f, 2f, 3f), copy.GetVector3("spot"));
            Assert.Equal(new[] { new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 5f) }, copy.GetNode("path").EnumeratePoints().ToArray());
            // AddChild entries come back in order: the first child holds the double and the last
            // holds the parent link.
            Assert.Equal(2.25, copy.GetNodes().First().GetDouble());
            Assert.Same(copy, copy.GetNodes().Last().GetNode("parent"));
            Assert.Equal(new[] { 5 }, copy.GetInts());
            Assert.Equal(new[] { "x" }, copy.GetStrings());
        }

        [Fact]
        public void BytesThatAreNotATreeReportAnError()
        {
            string error;
            // Five arbitrary bytes fail at the version check, before any field is read.
            Assert.Null(DataNode.DeserializeWithError(new byte[] { 1, 2, 3, 4, 5 }, out error));
            Assert.StartsWith("Incorrect version", error);
            byte[] cut = DataNode.Serialize(new DataNode().SetInt("a", 1));
            // A valid tree with its last three bytes cut off still gives null and some error text,
            // not an exception.
            Assert.Null(DataNode.DeserializeWithError(cut.Take(cut.Length - 3).ToArray(), out error));
            Assert.NotNull(error);
            // Null input is reported as empty rather than as a bad version.
            Assert.Null(DataNode.DeserializeWithError(null, out error));
            Assert.Equal("Bytes is empty", error);
        }

        [Fact]
        public void ReadersGiveDefaultsForANullNodeOrAMissingKey()
        {
            DataNode node = new DataNode().SetInt("n", 4);
            DataNode none = null;

            // GetInt gives 0 for an absent key, so a stored 0 and a missing key look alike; HasInt
            // tells them apart.
            Assert.Equal(0, node.GetInt("missing"));
            Assert.Equal(9, node.GetIntOrDefault("missing", 9));
            Assert.Equal(4, node.GetIntOrDefault("n", 9));
            Assert.Equal(9, none.GetIntOrDefault("n", 9));
            Assert.Null(none.GetString("s"));
            Assert.Equal("d", node.GetStringOrDefault("s", "d"));
            Assert.False(none.GetBool("b"));
            Assert.Null(node.GetNode("child"));
            Assert.Equal(0f, none.GetFloat("f"));
            Assert.Equal(Vector3.zero, none.GetVector3("v"));
            Assert.Equal(Vector3.zero, none.AsVector3());
            Assert.Empty(none.GetNodes());
            Assert.Empty(none.EnumeratePoints());
            Assert.Null(none.GetBytes());
            Assert.True(node.HasInt("n"));
            // HasChild counts only node fields, so the int key "n" is not a child.
            Assert.False(node.HasChild("n"));
            Assert.Equal("null", none.Describe());
            // Describe writes each field as key:type=value inside braces, and a null node as the
            // word null.
            Assert.Equal("{n:int=4}", node.Describe());
        }

        [Fact]
        public void PointsTakeThreeFloatsEachAndDropATrailingPart()
        {
            DataNode node = new DataNode();
            // Seven floats give two points from 1 to 6; the lone 7 cannot fill a third point and
            // is dropped.
            node.FloatLists.AddRange(new[] { 1f, 2f, 3f, 4f, 5f, 6f, 7f });

            Assert.Equal(new[] { new Vector3(1f, 2f, 3f), new Vector3(4f, 5f, 6f) }, node.EnumeratePoints().ToArray());
        }
    }
}
