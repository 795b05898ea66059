using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using App;

namespace Core
{
	/// <summary>
	/// Named byte blocks. Each entry is written as a 4-byte key length, the UTF-8 key, a 4-byte
	/// value length, then the value, using platform byte order. Example: key "ab" with a 3-byte
	/// value takes 4+2+4+3 = 13 bytes.
	/// </summary>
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
		/// <summary>
		/// A missing file leaves the storage empty.
		/// </summary>
		public ByteStorage(string _fileName)
		{
			this.fileName = _fileName;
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
				if (!string.IsNullOrEmpty(key) && this.storageData.TryGetValue(key, out result))
				{
					return result;
				}
				return null;
			}
			set
			{
				// Null or empty keys are ignored on write and read back as null.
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
				// Null and empty values are both written with length 0 and both read back as null.
				int num = (current.Value == null) ? 0 : current.Value.Length;
				byte[] bytes = Encoding.UTF8.GetBytes(current.Key);
				byte[] bytes2 = BitConverter.GetBytes(bytes.Length);
				byte[] bytes3 = BitConverter.GetBytes(num);
				stream.Write(bytes2, 0, bytes2.Length);
				stream.Write(bytes, 0, bytes.Length);
				stream.Write(bytes3, 0, bytes3.Length);
				if (current.Value != null && num > 0)
				{
					stream.Write(current.Value, 0, num);
				}
			}
			return stream.ToArray();
		}
		public void Deserialize(byte[] data)
		{
			// Malformed data or a duplicate key is logged, not thrown. Entries decoded before the
			// error are kept and the rest are lost.
			this.storageData.Clear();
			int num = 0;
			try
			{
				while (data != null && num < data.Length)
				{
					int num2 = BitConverter.ToInt32(data, num);
					num += 4;
					string text = Encoding.UTF8.GetString(data, num, num2);
					num += num2;
					int num3 = BitConverter.ToInt32(data, num);
					num += 4;
					byte[] value = null;
					if (num3 > 0)
					{
						value = new byte[num3];
						Array.Copy(data, num, value, 0, num3);
					}
					num += num3;
					this.storageData.Add(text, value);
				}
			}
			catch (Exception ex)
			{
				DebugLog.LogException("ByteStorage::Load(): Decoding exception: " + ex.Message + "\nStack: " + ex.StackTrace);
			}
		}
	}
}
