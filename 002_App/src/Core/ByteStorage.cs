/*
 * Holds named byte arrays in a dictionary and turns them into one flat byte array and back,
 * optionally backed by a file. Each entry is a 4-byte key length, the UTF-8 key, a 4-byte value
 * length, then the value bytes, with integers in the platform's byte order. Deserialize always
 * clears first, so loading replaces entries rather than merging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using App;

namespace Core
{
	internal class ByteStorage
	{
		private string fileName;
		private readonly Dictionary<string, byte[]> storageData = new Dictionary<string, byte[]>();
		public ByteStorage()
		{
		}
		public ByteStorage(byte[] data)
		{
			this.Deserialize(data);
		}
		public ByteStorage(string _fileName)
		{
			this.fileName = _fileName;
			// A missing file leaves storage empty, but the name is kept so SaveToFile can create
			// the file later.
			if (File.Exists(this.fileName))
			{
				this.Deserialize(TextFile.ReadBytes(this.fileName));
			}
		}
		public byte[] this[string key]
		{
			get
			{
				byte[] result;
				// Null or empty keys read as null, and the setter ignores them.
				if (!string.IsNullOrEmpty(key) && this.storageData.TryGetValue(key, out result))
				{
					return result;
				}
				return null;
			}
			set
			{
				if (!string.IsNullOrEmpty(key))
				{
					this.storageData[key] = value;
				}
			}
		}
		public void SaveToFile(string aFileName = null)
		{
			if (!string.IsNullOrEmpty(aFileName))
			{
				// A given name replaces the stored one for later saves; with neither, nothing is
				// written.
				this.fileName = aFileName;
			}
			if (!string.IsNullOrEmpty(this.fileName))
			{
				TextFile.WriteBytes(this.fileName, this.Serialize());
			}
		}
		public byte[] Serialize()
		{
			MemoryStream stream = new MemoryStream();
			foreach (KeyValuePair<string, byte[]> current in this.storageData)
			{
				// Example: key "ab" with value {1,2,3} writes 4 + 2 + 4 + 3 = 13 bytes; a null
				// value writes length 0 and no bytes.
				int valueLength = (current.Value == null) ? 0 : current.Value.Length;
				byte[] keyBytes = Encoding.UTF8.GetBytes(current.Key);
				byte[] keyLengthBytes = BitConverter.GetBytes(keyBytes.Length);
				byte[] valueLengthBytes = BitConverter.GetBytes(valueLength);
				stream.Write(keyLengthBytes, 0, keyLengthBytes.Length);
				stream.Write(keyBytes, 0, keyBytes.Length);
				stream.Write(valueLengthBytes, 0, valueLengthBytes.Length);
				if (current.Value != null && valueLength > 0)
				{
					stream.Write(current.Value, 0, valueLength);
				}
			}
			return stream.ToArray();
		}
		public void Deserialize(byte[] data)
		{
			this.storageData.Clear();
			int offset = 0;
			try
			{
				while (data != null && offset < data.Length)
				{
					int keyLength = BitConverter.ToInt32(data, offset);
					offset += 4;
					string key = Encoding.UTF8.GetString(data, offset, keyLength);
					offset += keyLength;
					int valueLength = BitConverter.ToInt32(data, offset);
					offset += 4;
					byte[] value = null;
					// Zero-length values come back as null, so an empty array round-trips as null.
					if (valueLength > 0)
					{
						value = new byte[valueLength];
						Array.Copy(data, offset, value, 0, valueLength);
					}
					offset += valueLength;
					this.storageData.Add(key, value);
				}
			}
			catch (Exception ex)
			{
				// A duplicate key or truncated data throws, and the entries decoded before that
				// point are kept.
				DebugLog.LogException("ByteStorage::Load(): Decoding exception: " + ex.Message + "\nStack: " + ex.StackTrace);
			}
		}
	}
}
