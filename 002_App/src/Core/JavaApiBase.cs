/*
 * Base for the games-service API wrappers. It asks the service class for a per-API Java controls
 * object and routes calls to it through helpers. These helpers do nothing or return a fallback
 * when that object is absent.
 */
using System;
using UnityEngine;
namespace Core {
	/**
	 * Абстрактный класс, обеспечивающий взаимодействие с классами androied
	 */
	public abstract class JavaApiBase {
		protected readonly AndroidJavaObject JavaApi;
		// Конструктор

		protected JavaApiBase(AndroidJavaClass serviceClass) {
			if (serviceClass != null) {
				JavaApi = GetControls(serviceClass);
			}
		}

		private AndroidJavaObject GetControls(AndroidJavaClass serviceClass) {
			// The getter name comes from the runtime type name, for example
			// "getAchievementsApiControls" for AchievementsApi. Renaming a subclass therefore
			// changes which Java method is called.
			return serviceClass.CallStatic<AndroidJavaObject>("get" + GetType().Name
				 + "Controls", new object[0]);
		}

		protected T CallForArray<T>(string method, object[] args, T fallback) {
			try {
				if (JavaApi != null) {
					AndroidJavaObject result = JavaApi.Call<AndroidJavaObject>(method,
						args);
					if (result.GetRawObject() != IntPtr.Zero) {
						return AndroidJNIHelper
							.ConvertFromJNIArray<T>(result.GetRawObject());
					}
				}
			} catch {
			}
			// Reached on a null Java result or any swallowed exception. CallTyped, by contrast,
			// lets exceptions from the Java call propagate.
			return fallback;
		}

		protected void CallVoid(string method, params object[] values) {
			if (JavaApi != null) {
				JavaApi.Call(method, values);
			}
		}

		protected T CallTyped<T>(string method, object[] args, T fallback) {
			if (JavaApi != null) {
				return JavaApi.Call<T>(method, args);
			}
			return fallback;
		}
	}
}
