/*
 * Gets graphics driver and device details on Android by calling static methods of one Java helper
 * class through Unity's JNI bridge. Each public getter hands off to a private query, which calls a
 * named static method with no arguments and returns its string result.
 */
using UnityEngine;

namespace App
{
	public static class OpenGlInfo
	{
		private static AndroidJavaClass javaClass;

		public static string GetGlExtensions()
		{
			return QueryExtensions();
		}

		public static string GetGlVersion()
		{
			return QueryVersion();
		}

		public static string GetGlRenderer()
		{
			return QueryRenderer();
		}

		public static string GetGlVendor()
		{
			return QueryVendor();
		}

		public static string GetDeviceInfo()
		{
			return QueryDeviceInfo();
		}

		private static string QueryDeviceInfo()
		{
			return GetJavaClass().CallStatic<string>("GetDeviceInfo", new object[0]);
		}

		private static string QueryExtensions()
		{
			return GetJavaClass().CallStatic<string>("GetOpenGL2Extensions", new object[0]);
		}

		private static string QueryRenderer()
		{
			return GetJavaClass().CallStatic<string>("GetOpenGL2Renderer", new object[0]);
		}

		private static string QueryVersion()
		{
			return GetJavaClass().CallStatic<string>("GetOpenGL2Version", new object[0]);
		}

		private static string QueryVendor()
		{
			return GetJavaClass().CallStatic<string>("GetOpenGL2Vendor", new object[0]);
		}

		/// <summary>
		/// Creates the class handle on first use and keeps it in javaClass for every later query.
		/// </summary>
		private static AndroidJavaClass GetJavaClass()
		{
			if (javaClass == null)
			{
				javaClass = new AndroidJavaClass("com.bravirex.tools.OpenGLInfo");
			}
			return javaClass;
		}
	}
}
