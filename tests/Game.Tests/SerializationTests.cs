/*
 * Round-trips data through the serialization layer and checks what comes back: a graph of Node
 * objects written with DataWriter and read with DataReader, the reader's header checks and
 * defaults, a base64 match message loaded into GameState and written out again, text files and
 * prefs storage, and a location setup saved to a file and loaded. Every DataReader is given
 * CreateNode to build objects from a stored type name. Tests that touch disk first reset
 * PlayerLoop and point its DataFolder at a new temporary folder, so no run sees another's files.
 */
using System;
using System.IO;
using App;
using Backends;
using Core;
using Tools.Components;
using Tools.GameApi;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class SerializationTests
    {
        // A stored object holding every value kind, a list of children and a link to another node.
        private class Node : SerializableObject
        {
            /// <summary>
            /// Each new Node gets a fresh GUID string, but Deserialize overwrites it with the uid
            /// it is handed, so a read copy carries its original's Uid.
            /// </summary>
            public string Uid = Guid.NewGuid().ToString();
            public int I; public long L; public float F; public double D; public bool B; public string S;
            public Vector2 V2; public Vector3 V3; public Vector4 V4; public Bounds Box; public Color C; public byte[] Bytes;
            public Node Link;
            /// <summary>
            /// Starts as an empty array rather than null, so serialize can take Children.Length on
            /// a node that never set any children.
            /// </summary>
            public Node[] Children = new Node[0];

            public string guid() { return Uid; }

            /// <summary>
            /// Writes each field under a short key, then the child count before the children keyed
            /// child0, child1 and so on. Deserialize must read the same keys, and it needs the
            /// count first because it sizes the array from it.
            /// </summary>
            public void serialize(DataWriter w)
            {
                w.WriteObject("i", I); w.WriteObject("l", L); w.WriteObject("f", F); w.WriteObject("d", D);
                w.WriteObject("b", B); w.WriteObject("s", S); w.WriteObject("v2", V2); w.WriteObject("v3", V3);
                w.WriteObject("v4", V4); w.WriteObject("box", Box); w.WriteObject("c", C); w.WriteObject("bytes", Bytes);
                w.WriteObject("link", Link);
                w.WriteInt("count", Children.Length);
                for (int n = 0; n < Children.Length; n++)
                    w.WriteSerializable("child" + n, Children[n]);
            }

            public void Deserialize(string uid, DataReader r)
            {
                // Taking the stored uid is what lets the round-trip test find root.Uid on the
                // copy.
                Uid = uid;
                I = r.GetInt("i"); L = r.GetLong("l"); F = r.GetFloat("f"); D = r.GetDouble("d"); B = r.GetBool("b");
                S = r.GetString("s"); V2 = r.GetVector2("v2"); V3 = r.GetVector3("v3"); V4 = r.GetVector4("v4");
                Box = r.GetBounds("box"); C = r.GetColor("c"); Bytes = r.GetBytes("bytes");
                // HasKey guards the lookup because GetObject throws SerializationException for a
                // missing key instead of returning a default (see
                // MissingOrOtherKindKeysGiveTheDefault).
                Link = r.HasKey("link") ? r.GetObject<Node>("link") : null;
                // With a stored count of 0 the loop below does not run and Children is an empty
                // array.
                Children = new Node[r.GetInt("count")];
                for (int n = 0; n < Children.Length; n++)
                    Children[n] = r.GetObject<Node>("child" + n);
            }
        }

        /// <summary>
        /// Factory for DataReader: returns an empty Node only when the stored type name is Node's
        /// full name and null for any other type; the uid is not used here because Deserialize sets
        /// it.
        /// </summary>
        private static SerializableObject CreateNode(string uid, string typeName)
        {
            return typeName == typeof(Node).FullName ? new Node() : null;
        }

        private static string TempFolder()
        {
            // A GUID in the name gives every call its own empty folder.
            string folder = Path.Combine(Path.GetTempPath(), "serialization-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ObjectGraphWithSharedReferencesAndEveryValueKindRoundTrips()
        {
            // shared is reached twice from root, through Link and Children[0], and the second
            // child links back to root; the asserts near the end check the reader rebuilds these
            // as the same instances and keeps the cycle.
            Node shared = new Node { I = -300, S = "shared" };
            Node root = new Node
            {
                I = 70000, L = -5000000000L, F = 1.5f, D = 2.25, B = true, S = "root",
                V2 = new Vector2(1, 2), V3 = new Vector3(3, 4, 5), V4 = new Vector4(6, 7, 8, 9),
                Box = new Bounds(new Vector3(1, 1, 1), new Vector3(2, 4, 6)), C = new Color(0.25f, 0.5f, 0.75f, 1f),
                Bytes = new byte[] { 1, 2, 3 }, Link = shared,
                Children = new[] { shared, new Node { S = null, B = false } }
            };
            root.Children[1].Link = root;

            DataWriter writer = new DataWriter();
            writer.WriteSerializable("root", root);
            Node copy = new DataReader(writer.ToBytes(), CreateNode).GetObject<Node>("root");

            // Boxing into object arrays compares six kinds in one assertion; 70000 needs more than
            // 16 bits and -5000000000 more than 32, so a narrowed int or long would show up here.
            Assert.Equal(new object[] { 70000, -5000000000L, 1.5f, 2.25, true, "root" }, new object[] { copy.I, copy.L, copy.F, copy.D, copy.B, copy.S });
            Assert.Equal(new Vector2(1, 2), copy.V2);
            Assert.Equal(new Vector3(3, 4, 5), copy.V3);
            Assert.Equal(new Vector4(6, 7, 8, 9), copy.V4);
            // Only the box size is compared, not its center.
            Assert.Equal(new Vector3(2, 4, 6), copy.Box.size);
            Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), copy.C);
            Assert.Equal(new byte[] { 1, 2, 3 }, copy.Bytes);
            Assert.Equal(root.Uid, copy.Uid);
            Assert.Same(copy.Link, copy.Children[0]);
            Assert.Equal(-300, copy.Link.I);
            // A null string must come back as null, not as an empty string.
            Assert.Null(copy.Children[1].S);
            Assert.Same(copy, copy.Children[1].Link);
        }

        /// <summary>
        /// Each case overwrites four bytes of an otherwise valid stream at the given offset, and
        /// the constructor itself must throw before any key is read.
        /// </summary>
        [Theory]
        [InlineData(0, 0x45564154)] // wrong magic
        [InlineData(4, 9)]          // a version newer than 8
        public void ReaderRefusesBytesItCannotRead(int offset, int value)
        {
            DataWriter writer = new DataWriter();
            writer.WriteInt("hp", 5);
            byte[] bytes = writer.ToBytes();
            // BitConverter encodes value in the machine's byte order.
            BitConverter.GetBytes(value).CopyTo(bytes, offset);

            Assert.Throws<SerializationException>(() => new DataReader(bytes, CreateNode));
        }

        [Fact]
        public void MissingOrOtherKindKeysGiveTheDefault()
        {
            DataWriter writer = new DataWriter();
            writer.WriteString("name", "medic");
            // A key written with a null value still exists, so the read below returns null rather
            // than the default.
            writer.WriteString("nothing", null);
            DataReader reader = new DataReader(writer.ToBytes(), CreateNode);

            Assert.Equal(7, reader.GetInt("hp", 7));
            // name holds a string, so asking for an int gives the default 7, exactly as a missing
            // key does.
            Assert.Equal(7, reader.GetInt("name", 7));
            Assert.Equal("none", reader.GetString("rank", "none"));
            Assert.Null(reader.GetString("nothing", "none"));
            // Without an explicit default, a vector reads as zero and a color as black.
            Assert.Equal(Vector3.zero, reader.GetVector3("pos"));
            Assert.Equal(Color.black, reader.GetColor("tint"));
            // GetObject takes no default, so a missing key throws.
            Assert.Throws<SerializationException>(() => reader.GetObject("rank"));
        }

        [Fact]
        public void NativeMatchMessageLoadsFromBase64AndWritesTheSameFields()
        {
            // The message as the native side sends it: the BinaryBuffer format, base64 encoded.
            BinaryBuffer buffer = new BinaryBuffer();
            // These writes must follow the order GameState reads its fields: id, match state and
            // turn state first, then the value read back as Version 3.
            buffer.WriteString("match-1");
            buffer.WriteInt32((int)MatchState.Active);
            buffer.WriteInt32((int)TurnState.Others);
            buffer.WriteInt32(3);
            buffer.WriteInt32(2);
            buffer.WriteInt32(1);
            buffer.WriteString("p1");
            // Player p1 gets a null and an empty string so the test can check that both stay
            // distinct after the round trip.
            buffer.WriteString("Ann"); buffer.WriteString(null); buffer.WriteString("");
            buffer.WriteBytes(new byte[] { 9, 8 });
            buffer.WriteString("p1");
            buffer.WriteString(null);
            buffer.WriteInt32(0);

            GameState state = new GameState(buffer.ToBase64String());
            // The copy is parsed from GameState's own base64 output, so the asserts check both the
            // native reading and the writing.
            GameState copy = new GameState(((SerializerBase)state).SerializeToBase64());

            Assert.Equal("match-1", copy.Id);
            Assert.Equal(MatchState.Active, copy.MatchState);
            Assert.Equal(TurnState.Others, copy.TurnState);
            Assert.Equal(3, copy.Version);
            Assert.Equal("Ann", copy.FindPlayer("p1").Name);
            Assert.Null(copy.FindPlayer("p1").Detail);
            Assert.Equal("", copy.FindPlayer("p1").Extra);
            Assert.Equal(new byte[] { 9, 8 }, copy.Payload());
            Assert.Null(copy.Label());
            Assert.False(copy.IsFinished());
        }

        [Fact]
        public void FilesAndPrefsHoldWhatWasWritten()
        {
            PlayerLoop.Reset();
            PlayerLoop.DataFolder = TempFolder();
            string path = Path.Combine(PlayerLoop.DataFolder, "saves", "notes.txt");

            Assert.False(TextFile.Exists(path));
            // Text containing both CRLF and LF reads back as three lines, so ReadLines splits on
            // either ending.
            Assert.True(TextFile.WriteText(path, "one\r\ntwo\nthree"));
            Assert.Equal(new[] { "one", "two", "three" }, TextFile.ReadLines(path));
            // Writing empty text reports false.
            Assert.False(TextFile.WriteText(path, ""));
            // A missing file reads as an empty array rather than throwing.
            Assert.Empty(TextFile.ReadLines(path + ".missing"));

            Storage prefs = new PlayerPrefsStorage();
            // Bytes written between Open and Close land in PlayerPrefs as base64: 0x01 0x02 0x03
            // splits into the 6-bit groups 0, 16, 8 and 3, which encode as "AQID".
            prefs.Open("blob", FileMode.Create);
            prefs.Write(new byte[] { 1, 2, 3 });
            prefs.Close();
            Assert.Equal("AQID", PlayerPrefs.GetString("blob"));
            prefs.Open("blob", FileMode.Open);
            Assert.Equal(new byte[] { 1, 2, 3 }, prefs.Read());
        }

        [Fact]
        public void LocationSetupSavesAndLoadsItsVariantsIncludingAnEmptyOne()
        {
            PlayerLoop.Reset();
            PlayerLoop.DataFolder = TempFolder();
            string file = Path.Combine(PlayerLoop.DataFolder, "setup.bytes");
            LocationSetupPart wall = new GameObject("wall").AddComponent<LocationSetupPart>();
            wall.transform.position = new Vector3(1, 0, 0);
            LocationSetupData setup = new LocationSetupData("yard");
            // wall already exists here, while crate is created only after this capture.
            setup.CaptureVariant(0); // only shared parts yet: variant 0 stays empty

            LocationSetupPart crate = new GameObject("crate").AddComponent<LocationSetupPart>();
            crate.NoLightmapsChanges = true;
            crate.transform.position = new Vector3(5, 0, 2);
            crate.transform.rotation = Quaternion.Euler(0, 90, 0);
            // After this capture the setup reports two variants, so index -1 adds a new variant
            // instead of replacing variant 0.
            setup.CaptureVariant(-1);
            setup.Save(file);

            // Both objects are moved away so that only the loaded data can put them back.
            crate.transform.position = Vector3.zero;
            wall.transform.position = Vector3.zero;
            LocationSetupData loaded = LocationSetupData.Load(file, file);
            // Activating variant 1 restores crate from that variant and also puts wall, captured
            // before it, back at its position.
            loaded.ActivateVariant(1);

            Assert.Equal(setup.Id, loaded.Id);
            Assert.Equal("yard", loaded.Name);
            Assert.Equal(2, loaded.VariantCount);
            Assert.Equal(new Vector3(1, 0, 0), wall.transform.position);
            Assert.Equal(new Vector3(5, 0, 2), crate.transform.position);
            // Euler angles come back from a quaternion with float rounding, so y is compared to
            // three decimal places.
            Assert.Equal(90f, crate.transform.rotation.eulerAngles.y, 3);
        }
    }
}
