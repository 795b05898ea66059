/*
 * Forwards show, cancel and clear-all requests to static methods of a Java notifications class
 * through Unity's AndroidJavaClass. The class handle is created lazily on first use and cached.
 * ShowNotification returns the Java-side integer id boxed as an object, or null when that id is
 * -1, and CancelNotification expects the same boxed id back.
 */
#region

using System;
using App;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace Core {
    public static class NativeNotifications {
        #region Fields

        private const string NotificationsClassName = "com.bravirex.notify.Notifications";

        private static AndroidJavaClass m_NAClass;

        #endregion

        #region Properties

        private static AndroidJavaClass m_NotifyAndroidClass {
            get {
                // Created once, then reused by every later call.
                if (m_NAClass == null) {
                    m_NAClass = new AndroidJavaClass(NotificationsClassName);
                }

                return m_NAClass;
            }
        }

        #endregion

        #region Methods

        public static void ClearAll() {
            if (m_NotifyAndroidClass != null) {
                m_NotifyAndroidClass.CallStatic("ClearAll");
            }
        }

        public static void Placeholder() {
        }

        public static object ShowNotification(double delay, string text) {
            int id = -1;
            if (m_NotifyAndroidClass != null) {
                // The int cast truncates the delay, so 90.7 becomes 90.
                id = m_NotifyAndroidClass.CallStatic<int>(
                    "MakeNotify", 
                    (int)delay, 
                    text);
            }

            return id != -1 ? (object)id : null;
        }

        public static void CancelNotification(object notification) {
            if (m_NotifyAndroidClass != null) {
                m_NotifyAndroidClass.CallStatic("CancelNotify", (int)notification);
            }
        }

        #endregion
    }
}
