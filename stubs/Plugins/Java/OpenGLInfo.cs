// Stand-in for the game's Android plug-in class com.bravirex.tools.OpenGLInfo (reached through
// AndroidJavaClass): this machine has no GL context, so the GL queries answer null, as glGetString does
// without one; the device info names this machine's system and processors.
using System;
using System.Runtime.InteropServices;

namespace com.bravirex.tools
{
    public static class OpenGLInfo
    {
        public static string GetOpenGL2Version() { return null; }
        public static string GetOpenGL2Renderer() { return null; }
        public static string GetOpenGL2Vendor() { return null; }
        public static string GetOpenGL2Extensions() { return null; }

        public static string GetDeviceInfo()
        {
            return "OS: " + RuntimeInformation.OSDescription + "\nCPU: " + RuntimeInformation.ProcessArchitecture + " x" + Environment.ProcessorCount;
        }
    }
}
