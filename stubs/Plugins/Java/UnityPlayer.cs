// Stand-in for the Java side of Unity's Android player, com.unity3d.player.UnityPlayer, and the Android classes
// reached from its currentActivity (the activity, its package manager and package info). This build is not a
// signed Android package: its package info carries no signing certificate.
namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    public class Activity
    {
        public string getPackageName()
        {
            return "com.bravirex.squadtactics";
        }

        public android.content.pm.PackageManager getPackageManager()
        {
            return new android.content.pm.PackageManager();
        }

        // The application's context is the activity itself here.
        public Activity getApplicationContext()
        {
            return this;
        }
    }
}

namespace android.content.pm
{
    public class PackageManager
    {
        public PackageInfo getPackageInfo(string packageName, int flags)
        {
            return new PackageInfo { packageName = packageName };
        }
    }

    public class PackageInfo
    {
        public string packageName;

        // Signature[]: empty, no signing certificate.
        public object[] signatures = new object[0];
    }
}
