/*
 * A growable first-in, first-out byte queue over a MemoryStream. Writers append at the end, and
 * readers consume from a separate read position. Once more than 1 MiB has been consumed, the
 * unread tail moves to the front. Enqueue, Dequeue and compaction run under a lock on the stream,
 * so one thread can produce while another waits in DequeueByte.
 */
#region

using System;
using System.IO;

#endregion

namespace Core {
    public class ByteQueue {
        /// <summary>
        /// Offset of the next unread byte; bytes before it are consumed and stay only until
        /// compaction.
        /// </summary>
        private int readPosition;
        private readonly MemoryStream buffer;

        public ByteQueue() {
            buffer = new MemoryStream();
            readPosition = 0;
        }

        public void Enqueue(byte value) {
            lock (buffer) {
                buffer.Seek(0, SeekOrigin.End);
                buffer.WriteByte(value);
                buffer.Flush();
            }
        }

        public void Enqueue(byte[] data, int offset, int count) {
            lock (buffer) {
                buffer.Seek(0, SeekOrigin.End);
                buffer.Write(data, offset, count);
                buffer.Flush();
            }
        }

        public bool HasPending {
            get {
                return buffer.Length - readPosition > 0;
            }
        }

        public long PendingCount {
            get {
                return buffer.Length - readPosition;
            }
        }

        public void Dequeue(byte[] data, int offset, int count) {
            lock (buffer) {
                // The stream is repositioned on every read because Enqueue leaves it at the end.
                buffer.Seek(readPosition, SeekOrigin.Begin);
                buffer.Read(data, offset, count);
                readPosition += count;
                CompactIfNeeded();
            }
        }

        public char DequeueChar() {
            return Convert.ToChar(DequeueByte());
        }

        public int DequeueByte() {
            // Spins without sleeping until at least one unread byte is queued.
            while (PendingCount < 1) {
            }

            int value;
            lock (buffer) {
                buffer.Seek(readPosition, SeekOrigin.Begin);
                value = buffer.ReadByte();
                readPosition++;
                CompactIfNeeded();
            }

            return value;
        }

        private void CompactIfNeeded() {
            // Compaction waits until more than 1,048,576 bytes are consumed, so the copy cost is
            // paid rarely.
            if (readPosition > 1024*1024) {
                Discard(readPosition);
                readPosition = 0;
            }
        }

        /// <summary>
        /// Example: length 1,048,600 with 1,048,577 consumed moves the 23 unread bytes to offset 0
        /// and truncates to 23. GetBuffer exposes the stream's backing array, so the copy happens
        /// in place.
        /// </summary>
        private void Discard(int length) {
            if (buffer.Length > length) {
                byte[] bytes = buffer.GetBuffer();
                Buffer.BlockCopy(bytes, length, bytes, 0, (int)buffer.Length - length);
                buffer.SetLength(buffer.Length - length);
            } else {
                buffer.SetLength(0);
            }
        }
    }
}
