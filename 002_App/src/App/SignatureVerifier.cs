/*
 * Checks the app's signing certificate hash against the configured value. GetActualSignature reads
 * the first package signature through Unity's Android JNI bridge and hashes it with MD5, and
 * IsValid compares the two and quits the application on any mismatch.
 */
using System;

using UnityEngine;

namespace App
{
	public static class SignatureVerifier
	{
		public static bool IsValid()
		{
			string actual = SignatureVerifier.GetActualSignature();
			string expected = SignatureVerifier.GetExpectedSignature();
			// The comparison ignores case, and a null or empty value on either side counts as a
			// mismatch, so a failed fetch also quits.
			if (string.IsNullOrEmpty(actual) || string.IsNullOrEmpty(expected) || !actual.Equals(expected, StringComparison.InvariantCultureIgnoreCase))
			{
				Debug.LogError("Invalid application signature: " + actual);
				Application.Quit();
				return false;
			}
			return true;
		}

		private static string GetExpectedSignature()
		{
			return GameConfig.AppSignature();
		}

		private static string GetActualSignature()
		{
			try
			{
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				string packageName = activity.Call<string>("getPackageName", new object[0]);
				AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
				AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", new object[]
				{
					packageName,
					64
				});
				AndroidJavaObject signatures = packageInfo.Get<AndroidJavaObject>("signatures");
				AndroidJavaObject[] signatureObjects = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(signatures.GetRawObject());
				AndroidJavaObject[] array = signatureObjects;
				for (int i = 0; i < array.Length; i++)
				{
					AndroidJavaObject signature = array[i];
					AndroidJavaObject byteArray = signature.Call<AndroidJavaObject>("toByteArray", new object[0]);
					byte[] bytes = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(byteArray.GetRawObject());
					System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
					byte[] hash = md5.ComputeHash(bytes);
					// Returns from the first signature; the MD5 bytes become uppercase hex pairs
					// joined by colons, because BitConverter separates them with dashes.
					return BitConverter.ToString(hash).Replace("-", ":");
				}
			}
			catch (Exception ex)
			{
				Debug.Log("Signature fetch exception: " + ex.Message + "\n" + ex.StackTrace);
			}
			// Reached after any exception from the JNI calls, which is logged, or when the
			// signature array is empty.
			return null;
		}
	}
}
