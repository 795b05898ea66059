using System.IO;

namespace Core {

    /// <summary>
    /// A place that holds one block of bytes per key or path: open it, read or write the whole
    /// block, then close it. FileStorage keeps files, PlayerPrefsStorage keeps PlayerPrefs values.
    /// </summary>
    public interface Storage {
        bool Exists(string key);
        bool Open(string key, FileMode mode);
        byte[] Read();
        bool Write(byte[] data);
        void Close();
    }

}
