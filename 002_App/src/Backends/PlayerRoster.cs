//imports
using System;


namespace Backends {
    //the data object that wraps the list of entries
    public class PlayerRoster : App.SerializerBase {
        /// <summary>
        /// Readonly, so ReadData has to clear and refill this same list rather than replace it.
        /// </summary>
        private readonly App.IndexedList<Core.PlayerEntry> entries = new App.IndexedList<Core.PlayerEntry>();

        //auto instantiate for a deserialization Instance
        internal PlayerRoster() {
        }

        //initialize a deserialization Instance
        internal PlayerRoster(byte[] bytes) {
            LoadBytes(bytes);
        }

        //method to get the list of entries
        public App.IFriendsView<Core.PlayerEntry> Entries {
            get { return entries; }
        }

        //convert object to bytes, in the layout ReadData reads
        protected override void WriteData() {
            WriteInt32(entries.Count);
            for (int n = 0; n < entries.Count; n++) {
                WriteString(entries[n].GetKey());
                WriteString(entries[n].GetPlayer().Name);
                WriteString(entries[n].GetPlayer().Detail);
                WriteString(entries[n].GetPlayer().Extra);
            }
        }

        //convert bytes to object
        protected override void ReadData() {
            // Clearing first keeps entries from a previous load from building up.
            entries.Clear();
            // Each record is a key followed by the three player strings, read here inline instead
            // of through the Player stream constructor.
            for (int count = ReadInt32(), n = 0; n < count; n++) {
                String key = ReadString();
                String name = ReadString();
                String detail = ReadString();
                String extra = ReadString();

                Player player = new Player(name, detail, extra);
                entries.Add(
                    new Core.PlayerEntry(key, player)
                );
            }
        }
    }
}
