/*
 * Provides static helpers that open a file through the Storage interface, read or write it once
 * and close it. Also holds a value-type tracker that keeps the best candidate offered to it,
 * ranked by two integer scores. Each helper creates its own FileStorage, so calls share no open
 * state.
 */
using System;
using System.IO;
using System.Text;

namespace Core {

    public class TextFile {
        public TextFile() {}

        static Storage CreateStorage() {
            return new Backends.FileStorage();
        }

        public static bool Exists(string key) {
            var vFile = CreateStorage();
            return vFile.Exists(key);
        }

        public static string[] ReadLines(string key) {
            byte[] content = ReadBytes(key);
            if (content != null) {
                string s = Encoding.UTF8.GetString(content, 0, content.Length);
                if (!String.IsNullOrEmpty(s)) {
                    string[] lines;
                    // Any \n means \n or \r\n line endings: splitting on \n and then trimming a
                    // trailing \r handles both, so "a\r\nb" gives "a" and "b". A trailing newline
                    // leaves a final empty line. A missing or empty file gives an empty array.
                    if (s.Contains("\r\n") || s.Contains("\n")) {
                        lines = s.Split(new char[1] { '\n' });
                    } else if (s.Contains("\r")) {
                        lines = s.Split(new char[1] { '\r' });
                    } else {
                        lines = new string[1] { s };
                    }
                    for (int i = 0; i<lines.Length; i++) {
                        if (lines[i].EndsWith("\r"))
                            lines[i] = lines[i].Substring(0, lines[i].Length - 1);
                    }
                    return lines;
                }
            }
            return new string[0];
        }

        public static byte[] ReadBytes(string key) {
            var vFile = CreateStorage();
            // The storage is closed before the data is returned; a file that cannot be opened
            // gives null.
            if (vFile.Open(key, FileMode.Open)) {
                byte[] vData = vFile.Read();
                vFile.Close();
                return vData;
            }
            return null;
        }

        public static bool WriteText(string key, string text) {
            // Null or empty text returns false without creating or truncating the file.
            if (String.IsNullOrEmpty(text)) return false;
            return WriteBytes(key, Encoding.UTF8.GetBytes(text));
        }

        public static bool WriteBytes(string key, byte[] data) {
            var vFile = CreateStorage();
            // FileMode.Create makes a new file or truncates an existing one.
            if (vFile.Open(key, FileMode.Create)) {
                bool vRes = vFile.Write(data);
                vFile.Close();
                return vRes;
            }
            return false;
        }

    }

    /// <summary>
    /// Being a struct, each copy tracks its own best separately; the default value is already the
    /// same as the state after Reset.
    /// </summary>
    public struct BestTracker<T0> {
        bool mHasBest;
        T0 mBest;
        int mScore1;
        int mScore2;

        public void Reset() {
            mHasBest = false;
            mBest = default(T0);
            mScore1 = 0;
            mScore2 = 0;
        }

        public void Consider(T0 obj, int score1) {
            Consider(obj, score1, 0);
        }

        /// <summary>
        /// Ranks by score1, then by score2. Only a strictly better pair replaces the best, so the
        /// first of equal candidates is kept. The one-score overload passes 0 as score2. Example:
        /// offering (A,5,1), (B,5,3), (C,4,9) ends with B.
        /// </summary>
        public void Consider(T0 obj, int score1, int score2) {
            if (!mHasBest) {
                mHasBest = true;
                mScore1 = score1;
                mScore2 = score2;
                mBest = obj;
            } else if (score1 == mScore1) {
                if (score2 > mScore2) {
                    mScore2 = score2;
                    mBest = obj;
                }
            } else if (score1 > mScore1) {
                mScore1 = score1;
                mScore2 = score2;
                mBest = obj;
            }
        }

        public bool HasBest() {
            return mHasBest;
        }

        public T0 BestValue() {
            return mBest;
        }

    }

}
