namespace Core {
    using System;
    
    //a container pairing a key with a player
    public class PlayerEntry {
        private String key;
        private global::Backends.Player player;

        //convert a kvp into an object
        internal PlayerEntry(string k, global::Backends.Player v) {
            // Both parts are stored as given; a null key or player is not rejected.
            SetKey(k);
            SetPlayer(v);
        }

		//used to retrieve the key
        public string GetKey() {
            return key;
        }

        private void SetKey(string k) {
            key = k;
        }

		//used to retrieve the value
        public global::Backends.Player GetPlayer() {
            return player;
        }

        private void SetPlayer(global::Backends.Player v) {
            player = v;
        }
    }
}
