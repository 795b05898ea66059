namespace Backends {
    using System;
    using System.Collections.Generic;
    using Tools.GameApi;

    //a data object that will be synchronized over the network
    public class GameState : App.SerializerBase {
        //unique identifier for the data, calculated through Guid.NewGuid
        private string id;

        private MatchState matchState;
        private TurnState turnState;

        private int version;
        private int playerVersion;

        //the players, the key is their id
        private Dictionary<string, Player> players;
        private byte[] payload;

        private string currentPlayerId;
        private string label;

        private bool finished;

        //auto instantiate for a deserialization Instance
        private GameState() {
        }

        //initialize a deserialization Instance
        public GameState(byte[] bytes) {
            LoadBytes(bytes);
        }

        public GameState(string data) {
            LoadFromBase64(data);
        }

        //gets id
        public String Id {
            get { return id; }
        }

        //used for deserializing
        private void SetId(String value) {
            id = value;
        }

        //gets matchState
        public MatchState MatchState {
            get { return matchState; }
        }

        //used for deserializing
        private void SetMatchState(MatchState value) {
            matchState = value;
        }

        //gets turnState
        public TurnState TurnState {
            get { return turnState; }
        }

        //used for deserializing
        private void SetTurnState(TurnState value) {
            turnState = value;
        }

        //gets version
        public int Version {
            get { return version; }
        }

        //used for deserializing
        private void SetVersion(int value) {
            version = value;
        }

        //gets playerVersion
        public int PlayerVersion {
            get { return playerVersion; }
        }

        //used for deserializing
        private void SetPlayerVersion(int value) {
            playerVersion = value;
        }

        //gets players
        public Dictionary<String, Player> Players {
            get { return players; }
        }

        //used for deserializing
        private void SetPlayers(Dictionary<String, Player> dict) {
            players = dict;
        }

        //gets payload
        public byte[] Payload() {
            return payload;
        }

        //used for deserializing
        private void SetPayload(byte[] bytes) {
            payload = bytes;
        }

        //gets currentPlayerId
        public string CurrentPlayerId() {
            return currentPlayerId;
        }

        //used for deserializing
        private void SetCurrentPlayerId(String value) {
            currentPlayerId = value;
        }

        //gets label
        public string Label() {
            return label;
        }

        //used for deserializing
        private void SetLabel(String value) {
            label = value;
        }

        //gets finished
        public bool IsFinished() {
            return finished;
        }

        //used for deserializing
        private void SetFinished(bool value) {
            finished = value;
        }

        //method to generate a GameState with default values
        public static GameState CreateWithLocalPlayer(string localPlayerId) {
            GameState state = new GameState();
            // The localPlayerId passed in is the player key, not the state id; the state id is always a fresh
            // Guid string.
            state.SetId(System.Guid.NewGuid().ToString());
            state.SetMatchState(MatchState.Active);
            state.SetTurnState(TurnState.My);
            state.SetVersion(0);
            state.SetPlayerVersion(0);
            state.SetPlayers(new Dictionary<String, Player>());
            state.SetPayload(null);
            state.SetCurrentPlayerId(localPlayerId);
            state.SetLabel(null);
            state.SetFinished(false);
            // Registers the creating player under the given id, so the roster is never empty and
            // CurrentPlayerId always has a matching entry.
            state.Players[state.CurrentPlayerId()] = new Player("Local Player", null, null);
            return state;
        }

        public List<String> GetPlayerIds() {
            return new List<String>(Players.Keys);
        }

        public Player FindPlayer(string id) {
            return !Players.ContainsKey(id) ? null : Players[id];
        }

        //convert object to bytes(smaller storage then xml serialization)
        protected override void WriteData() {
            // Field order here must match ReadData exactly, since the byte format carries no field
            // names or tags.
            WriteString(Id);
            WriteInt32((int) MatchState);
            WriteInt32((int) TurnState);
            WriteInt32(Version);
            WriteInt32(PlayerVersion);
            // The count is written before the pairs so ReadData knows how many key and player
            // records follow.
            WriteInt32(Players.Count);
            foreach (KeyValuePair<String, Player> kvp in Players) {
                WriteString(kvp.Key);
                // Each player writes into the shared stream right after its key, keeping key and
                // player adjacent.
                kvp.Value.WriteToStream(base.GetStream());
            }
            base.WriteBytes(Payload());
            WriteString(CurrentPlayerId());
            WriteString(Label());
            // Written as an int rather than a bool: 1 when finished, 0 otherwise.
            WriteInt32(!IsFinished() ? 0 : 1);
        }

        //convert bytes to object
        protected override void ReadData() {
            // A fresh dictionary is needed because the private constructor leaves players null and
            // the loop below adds into it.
            SetPlayers(new Dictionary<String, Player>());
            SetId(base.ReadString());
            SetMatchState((MatchState) base.ReadInt32());
            SetTurnState((TurnState) base.ReadInt32());
            SetVersion(base.ReadInt32());
            SetPlayerVersion(base.ReadInt32());
            for (int count = base.ReadInt32(), n = 0; n < count; n++) {
                String key = base.ReadString();
                // Add throws on a duplicate key, so a stream holding the same player id twice
                // fails to load.
                Players.Add(key, new Player(base.GetStream()));
            }
            SetPayload(base.ReadBytes());
            SetCurrentPlayerId(base.ReadString());
            SetLabel(base.ReadString());
            // Any nonzero value reads as finished, not only 1.
            SetFinished(base.ReadInt32() != 0);
        }

        //swaps the current player id and the label
        public void SwapLabels() {
            // After this call, Label holds the previous current player id and CurrentPlayerId
            // holds the previous label.
            String id = CurrentPlayerId();
            SetCurrentPlayerId(Label());
            SetLabel(id);
        }

        //stores the player's state and sets the label to its id
        public void AddPlayer(String id, Player player) {
            // Replaces any existing player with the same id, and the added player's id becomes the
            // label.
            Players[id] = player;
            SetLabel(id);
        }

        //update the turn state field
        public void ApplyTurnState(TurnState value) {
            SetTurnState(value);
        }

        //stores a copy of the given bytes as the payload
        public void StorePayloadCopy(byte[] worldBytes) {
            if (worldBytes != null) {
                // The payload is copied, so later changes to the caller's array do not alter the
                // stored state.
                SetPayload(new byte[worldBytes.Length]);
                Array.Copy(worldBytes, Payload(), worldBytes.Length);
            } else {
                // A null input clears the payload rather than keeping the previous one.
                SetPayload(null);
            }
        }
        
        //update the match state field
        public void ApplyMatchState(MatchState value) {
            SetMatchState(value);
        }
    }
}
