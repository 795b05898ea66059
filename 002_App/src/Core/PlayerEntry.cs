namespace Core {
    using System;
    
    //a container pairing a key with a player
    public class PlayerEntry {
        private String key;
        private global::Backends.Player player;

        //convert a kvp into an object
        internal PlayerEntry(string key, global::Backends.Player player) {
            // Both parts are stored as given; a null key or player is not rejected.
            SetKey(key);
            SetPlayer(player);
        }

		//used to retrieve the key
        public string GetKey() {
            return key;
        }

        private void SetKey(string value) {
            key = value;
        }

		//used to retrieve the value
        public global::Backends.Player GetPlayer() {
            return player;
        }

        private void SetPlayer(global::Backends.Player value) {
            player = value;
        }
    }
}
