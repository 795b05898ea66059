/*
 * Names platform targets as shared static instances, each pairing a suffix string with an enabled
 * flag. ResolvedSuffix returns "_Debug" instead of the stored suffix whenever
 * App.GameConfig.IsDebugBuildCached() returns true, so debug builds share one suffix across all
 * targets.
 */
namespace Core {
    public class PlatformTarget {
        private string suffix;
        private bool enabled;
        public PlatformTarget(string suffix, bool enabled) {
            this.suffix = suffix;
            this.enabled = enabled;
        }
        public static readonly PlatformTarget GooglePlay = new PlatformTarget("_Play", true);
        public static readonly PlatformTarget CyPay = new PlatformTarget("_CyPay", true);
        public static readonly PlatformTarget Amazon = new PlatformTarget("_Amazon", true);
        public static readonly PlatformTarget Ios = new PlatformTarget("_IOS", false);
        public static readonly PlatformTarget Editor = new PlatformTarget("_Editor", false);
        public static readonly PlatformTarget WebPlayer = new PlatformTarget("_WebPlayer", false);
        /// <summary>
        /// Empty suffix and disabled.
        /// </summary>
        public static readonly PlatformTarget None = new PlatformTarget("", false);
        public string Suffix {
            get {
                return suffix;
            }
        }
        public bool IsEnabled {
            get {
                return enabled;
            }
        }
        public string ResolvedSuffix {
            get {
                return App.GameConfig.IsDebugBuildCached() ? "_Debug" : suffix;
            }
        }
        /// <summary>
        /// Returns the "_Play" instance.
        /// </summary>
        public static PlatformTarget DefaultInstance {
            get {
                return GooglePlay;
            }
        }
    }
}
