/*
 * Implements storage on the local file system around one FileStream, which Open creates and Close
 * releases. Write and Read work only between those calls. They report failure by returning false
 * or null instead of throwing, and exceptions are logged to the Unity console.
 */
using System;
using System.IO;

namespace Backends {

    class FileStorage : Core.Storage {
        FileStream mFile;

        public FileStorage() {}

        public bool Exists(string path) {
            return File.Exists(path);
        }

        public bool Open(string path, FileMode mode) {
            try {
                string directory = Path.GetDirectoryName(path);
                // Missing parent directories are created first, so a path into a new folder can be
                // opened with FileMode.Create.
                if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory)) Directory.CreateDirectory(directory);
                mFile = new FileStream(path, mode);
            } catch (Exception e) {
                UnityEngine.Debug.Log("Can't open file \"" + path + "\": " + e.Message);
                return false;
            }
            return true;
        }

        public void Close() {
            if (mFile == null) return;
            mFile.Close();
            // Clearing the field makes a second Close do nothing and makes later Write and Read
            // calls fail.
            mFile = null;
        }

        public bool Write(byte[] data) {
            if (mFile == null) return false;
            try {
                mFile.Write(data, 0, data.Length);
                return true;
            } catch (Exception e) {
                UnityEngine.Debug.Log("Failed to write data: " + e.Message);
            }
            return false;
        }

        public byte[] Read() {
            if (mFile == null) return null;
            try {
                // The buffer is sized to the whole file length; a short read returns null instead
                // of a partial buffer.
                byte[] vBuffer = new byte[mFile.Length];
                if (mFile.Read(vBuffer, 0, vBuffer.Length) == vBuffer.Length) return vBuffer;
                else UnityEngine.Debug.LogError("Can't read all data from file");
            } catch (Exception e) {
                UnityEngine.Debug.Log("Can't read all data from file: " + e.Message);
            }
            return null;
        }

    }

}
