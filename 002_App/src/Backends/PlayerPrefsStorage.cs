/*
 * Implements the same storage calls over Unity PlayerPrefs. It keeps the key chosen by Open and
 * stores the bytes under it as a Base64 string; Close saves PlayerPrefs to disk.
 */
using System;
using System.IO;
using UnityEngine;

namespace Backends {

    class PlayerPrefsStorage : Core.Storage {
        string mKey;

        public PlayerPrefsStorage() {}

        public bool Exists(string key) {
            return PlayerPrefs.HasKey(key);
        }

        public bool Open(string key, FileMode mode) {
            // The mode is ignored and opening always succeeds; nothing is read until Read is
            // called.
            mKey = key;
            return true;
        }

        public void Close() {
            PlayerPrefs.Save();
            mKey = null;
        }

        public bool Write(byte[] data) {
            if (data != null) {
                string encoded = Convert.ToBase64String(data);
                PlayerPrefs.SetString(mKey, encoded);
            } else {
                PlayerPrefs.SetString(mKey, null);
            }
            return true;
        }

        public byte[] Read() {
            string encoded = PlayerPrefs.GetString(mKey, null);
            // A missing key or an empty stored string reads as null, not as an empty array.
            return String.IsNullOrEmpty(encoded) ? null : Convert.FromBase64String(encoded);
        }

    }

}
