// Stand-in for the Java side of the cloud-save plug-in, com.bravirex.cloudsavelib.CloudSave, reached through
// AndroidJavaClass by Backends.AndroidCloud. The cloud is kept in memory (CloudSave.Slots: slot -> Base64
// text); the connection is made at once. A test plays a failing service by setting CloudSave.LastError.
using System.Collections.Generic;

namespace com.bravirex.cloudsavelib
{
    public class CloudSave
    {
        public static readonly Dictionary<int, string> Slots = new Dictionary<int, string>();
        public static string LastError;

        private static bool connected;
        private static readonly HashSet<int> loaded = new HashSet<int>();

        public static void Init(object context)
        {
            connected = true;
            loaded.Clear();
        }

        public static string GetLastErrorString()
        {
            return LastError;
        }

        public static bool IsConnecting()
        {
            return false;
        }

        public static bool IsOk()
        {
            return connected && LastError == null;
        }

        // Null data empties the slot.
        public static void SetData(int slot, string data)
        {
            if (data == null)
            {
                Slots.Remove(slot);
            }
            else
            {
                Slots[slot] = data;
            }
        }

        public static void Load(int slot)
        {
            loaded.Add(slot);
        }

        public static bool IsLoaded(int slot)
        {
            return loaded.Contains(slot);
        }

        public static string GetData(int slot)
        {
            string data;
            return Slots.TryGetValue(slot, out data) ? data : null;
        }
    }
}
