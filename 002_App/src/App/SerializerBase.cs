/*
 * Base for objects that write and read themselves in a length-prefixed little-endian format, with
 * -1 for null and 0 for empty. Each public entry point first points the shared stream at a buffer
 * and then calls the subclass's WriteData or ReadData. Those calls use the protected helpers on
 * that stream, which is null until the first entry point runs. Fields must be read back in the
 * order WriteData wrote them.
 */
using System;
using System.IO;
using System.Text;

namespace App
{
  public abstract class SerializerBase
  {
    /// <summary>
    /// Replaced by every load or serialize call; this class never disposes it.
    /// </summary>
    private MemoryStream stream_;

    protected SerializerBase()
    {
    }

    protected MemoryStream GetStream()
    {
      return stream_;
    }

    protected abstract void WriteData();
    protected abstract void ReadData();

    public void LoadFromBase64(string base64)
    {
      LoadBytes(Convert.FromBase64String(base64));
    }

    /// <summary>
    /// Reads from the given stream's current position, so objects written one after another with
    /// WriteToStream can be loaded back in the same order.
    /// </summary>
    protected void LoadStream(MemoryStream s)
    {
      stream_ = s;
      ReadData();
    }

    /// <summary>
    /// Writes at the stream's current position, so several objects can be stored in one stream in
    /// sequence.
    /// </summary>
    public void WriteToStream(MemoryStream s)
    {
      stream_ = s;
      WriteData();
    }

    public void LoadBytes(byte[] buf)
    {
      // The array is read in place from position 0.
      stream_ = new MemoryStream(buf);
      ReadData();
    }

    public string SerializeToBase64()
    {
      var buf = SerializeToBytes();
      return Convert.ToBase64String(buf);
    }

    public byte[] SerializeToBytes()
    {
      stream_ = new MemoryStream();
      WriteData();
      // MemoryStream.ToArray returns all bytes written, whatever the current position.
      return GetStream().ToArray();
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
      // The length prefix counts UTF-8 bytes, matching WriteString.
      GetStream().Read(buf, 0, buf.Length);
      return Encoding.UTF8.GetString(buf, 0, buf.Length);
    }

    public void WriteString(string s)
    {
      if (s == null)
      {
        WriteInt32(-1);
      }
      else if (s.Length == 0)
      {
        WriteInt32(0);
      }
      else
      {
        var buf = Encoding.UTF8.GetBytes(s);
        WriteInt32(buf.Length);
        GetStream().Write(buf, 0, buf.Length);
      }
    }

    protected int ReadInt32()
    {
      var bytes = new byte[4];
      GetStream().Read(bytes, 0, bytes.Length);
      // Low byte first, e.g. bytes 0x00 0x01 0x00 0x00 give 256.
      return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);
    }

    protected void WriteInt32(int value)
    {
      GetStream().WriteByte((byte) (value & 0xFF));
      GetStream().WriteByte((byte) ((value >> 8) & 0xFF));
      GetStream().WriteByte((byte) ((value >> 16) & 0xFF));
      GetStream().WriteByte((byte) ((value >> 24) & 0xFF));
    }

    protected byte[] ReadBytes()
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
      GetStream().Read(buf, 0, buf.Length);
      return buf;
    }

    protected void WriteBytes(byte[] buffer)
    {
      if (buffer != null)
      {
        WriteInt32(buffer.Length);
        if (buffer.Length > 0)
        {
          GetStream().Write(buffer, 0, buffer.Length);
        }
      }
      else
      {
        WriteInt32(-1);
      }
    }
  }
}
