// Stand-in for the Facebook SDK for Unity (6.x): the platform loaders' bases, the component factory and FB,
// which holds the Facebook implementation a loader made. Sign-in and the Graph API are not rebuilt: the
// implementations (AndroidFacebook, CanvasFacebook) are empty components. A named loader takes its
// implementation from these stand-ins by name; nothing is downloaded.
using System;
using UnityEngine;

namespace FB
{
    public interface IFacebook
    {
    }

    public static class FB
    {
        public static IFacebook FacebookImpl { get; internal set; }

        public static bool IsInitialized
        {
            get { return FacebookImpl != null; }
        }
    }

    public enum IfNotExist
    {
        AddNew,
        ReturnNull
    }

    public static class FBComponentFactory
    {
        internal static GameObject GetObject()
        {
            GameObject plugin = GameObject.Find("UnityFacebookSDKPlugin");
            if (plugin == null)
            {
                plugin = new GameObject("UnityFacebookSDKPlugin");
                UnityEngine.Object.DontDestroyOnLoad(plugin);
            }
            return plugin;
        }

        public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
        {
            GameObject plugin = GetObject();
            T component = plugin.GetComponent<T>();
            if (component == null && ifNotExist == IfNotExist.AddNew)
            {
                component = plugin.AddComponent<T>();
            }
            return component;
        }
    }

    // Loads an implementation that is built into the game.
    public abstract class FacebookComponentLoaderBase : MonoBehaviour
    {
        protected abstract IFacebook CreateFacebook();

        private void Start()
        {
            FB.FacebookImpl = CreateFacebook();
        }
    }

    // Loads the implementation named by the loader.
    public abstract class FacebookNamedLoaderBase : MonoBehaviour
    {
        protected abstract string GetSdkName();

        private void Start()
        {
            Type type = typeof(FacebookNamedLoaderBase).Assembly.GetType("FB." + GetSdkName());
            FB.FacebookImpl = (IFacebook)FBComponentFactory.GetObject().AddComponent(type);
        }
    }

    public class AndroidFacebook : MonoBehaviour, IFacebook
    {
    }

    public class CanvasFacebook : MonoBehaviour, IFacebook
    {
    }
}
