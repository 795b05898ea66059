using App.Data;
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

            DataNode copy = DataNode.Deserialize(DataNode.Serialize(root));

            Assert.Equal(3, copy.IntFields["level"]);
            Assert.Equal("Squad", copy.StringFields["title"]);
            Assert.Equal(40, copy.NodeFields["first"].IntFields["hp"]);
            Assert.Equal("medic", copy.NodeFields["first"].StringFields["name"]);
            Assert.Same(copy.NodeFields["first"], copy.NodeFields["second"].NodeFields["inner"]);
        }

        [Fact]
        public void BytesThatAreNotATreeReportAnError()
        {
            string error;
            DataNode node = DataNode.DeserializeWithError(new byte[] { 1, 2, 3, 4, 5 }, out error);

            Assert.Null(node);
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
