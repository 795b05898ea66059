/*
 * Wraps a MemoryStream in a little-endian binary format. 32-bit integers are four bytes, low byte
 * first. Strings and byte arrays are an Int32 length prefix followed by the raw bytes (UTF-8 for
 * strings), where -1 marks null and 0 marks empty. Reads and writes share the stream's one
 * position, so values must be read back in the order they were written.
 */
using System;
using System.IO;
using System.Text;

namespace App
{
  public class BinaryBuffer
  {
    private readonly MemoryStream stream_;

    public BinaryBuffer()
    {
      stream_ = new MemoryStream();
    }

    public BinaryBuffer(MemoryStream s)
    {
      stream_ = s;
    }

    public BinaryBuffer(byte[] buf)
    {
      stream_ = new MemoryStream(buf);
    }

    public BinaryBuffer(string base64)
    {
      stream_ = new MemoryStream(Convert.FromBase64String(base64));
    }

    public int ReadInt32()
    {
      var bytes = new byte[4];
      stream_.Read(bytes, 0, bytes.Length);
      // Reassembles the value low byte first, e.g. bytes 0x01 0x02 0x00 0x00 give 1 + 2 * 256 =
      // 513.
      return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);
    }

    public string ReadString()
    {
      var len = ReadInt32();
      if (len < 0)
      {
        return null;
      }
      if (len == 0)
      {
        return "";
      }

      var buf = new byte[len];
      stream_.Read(buf, 0, buf.Length);
      return Encoding.UTF8.GetString(buf, 0, buf.Length);
    }

    public void WriteString(string s)
    {
      if (s == null)
      {
        // -1 is the null marker that ReadString maps back to null.
        WriteInt32(-1);
      }
      else if (s.Length == 0)
      {
        WriteInt32(0);
      }
      else
      {
        var buf = Encoding.UTF8.GetBytes(s);
        // The prefix counts UTF-8 bytes rather than characters, so a one-character string such as
        // "é" is written with length 2.
        WriteInt32(buf.Length);
        stream_.Write(buf, 0, buf.Length);
      }
    }

    public void WriteInt32(int value)
    {
      // Low byte first, matching ReadInt32; for -1 all four bytes are 0xFF.
      stream_.WriteByte((byte)(value & 0xFF));
      stream_.WriteByte((byte)((value >> 8) & 0xFF));
      stream_.WriteByte((byte)((value >> 16) & 0xFF));
      stream_.WriteByte((byte)((value >> 24) & 0xFF));
    }

    public byte[] ReadBytes()
    {
      var len = ReadInt32();
      if (len < 0)
      {
        return null;
      }
      if (len == 0)
      {
        return new byte[] {};
      }
      var buf = new byte[len];
      stream_.Read(buf, 0, buf.Length);
      return buf;
    }

    public void WriteBytes(byte[] buffer)
    {
      if (buffer != null)
      {
        WriteInt32(buffer.Length);
        if (buffer.Length > 0)
        {
          stream_.Write(buffer, 0, buffer.Length);
        }
      }
      else
      {
        WriteInt32(-1);
      }
    }

    public byte[] ToArray()
    {
      // MemoryStream.ToArray returns everything in the stream whatever the current position.
      return stream_.ToArray();
    }

    public string ToBase64String()
    {
      var buf = ToArray();
      return Convert.ToBase64String(buf);
    }
  }
}
