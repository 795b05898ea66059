namespace Core {
    //the access to the multiplayer backend
    public static class BackendLocator {
        //instance in use
        private static global::Backends.ITurnBasedEventSink instance;

        //checks if the backend in use is not the local one
        public static bool IsRemote() {
            return !(Instance() is global::Backends.LocalBackend);
        }

        //retrieves the backend, creating it on first use
        public static global::Backends.ITurnBasedEventSink Instance() {
            // The choice is made once and cached, so changes in network or service availability
            // after first use have no effect.
            if (instance == null) {
                // The order of these checks sets priority: a forced MatchManager first, then the
                // games service, then MatchManager, and the local backend only when nothing else
                // is available.
                if (global::App.GameConfig.ForceUnityPvpApi() && global::Backends.MatchManager.IsNetworkReady) {
                    instance = new global::Backends.MatchManager();
                } else if (GamesServiceLocator.IsAvailable()) {
                    instance = GamesServiceLocator.GetMultiplayer();
                } else if (global::Backends.MatchManager.IsNetworkReady) {
                    instance = new global::Backends.MatchManager();
                } else {
                    instance = new global::Backends.LocalBackend();
                }
            }
            return instance;
        }
    }
}
