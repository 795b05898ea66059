using System;
using System.Collections;

namespace Core {
	/// <summary>
	/// CRC-32 over a precomputed 256-entry lookup table; tables are cached per polynomial and
	/// shared by every instance.
	/// </summary>
	public class Crc32Hash : System.Security.Cryptography.HashAlgorithm	{
		/// <summary>
		/// 32 bit default polynom, mirror of x32 + x26 + x23 + x22 + x16 + x12 + x11 + x10 + x8  + x7  + x5  + X4 + x2 + x1 + 1
		/// </summary>
		public static readonly uint Polynomial = 0xEDB88320;
		
		/// <summary>
		/// Both the starting register value and the final XOR mask, so hashing zero bytes yields 0.
		/// </summary>
		private static uint DefaultSeed = 0xFFFFFFFF;
		private static Crc32Hash defaultOne;

		public override void Initialize() {
			unchecked {
				InternalResults = DefaultSeed;
			}
		}

		// dictionary of polynomial with initialized table (~1Kb per entry)
		private static readonly Hashtable functionTables = Hashtable.Synchronized(new Hashtable());

		// 256-uint (32-bit)hash table
		private uint[] table;
		private uint InternalResults;

		/// <summary>
		/// One shared instance backs the static ComputeChecksum overloads; each overload locks it
		/// so concurrent calls do not interleave its running state.
		/// </summary>
		static Crc32Hash() {
			defaultOne = new Crc32Hash();
		}

		public Crc32Hash()
			: this(Polynomial) {
		}
		
		public Crc32Hash(uint polynom) {
			unchecked {
				this.HashSizeValue = 32;
				
				// initialize functions just one time per model
				this.table = (uint[])functionTables[polynom];
				// Two threads can both miss here and both call Add, and the second Add throws for
				// the duplicate key.
				if (table==null) {
					this.table = InitializeTable(polynom);
					functionTables.Add(polynom, table);
				}
				
				// initialize first seed
				Initialize();
			}
		}
		
		/// <summary>
		///     convenient one-shot CRC algoritm
		/// </summary>
		/// <param name="input">input string to caluculate CRC</param>
		public static Int32 ComputeChecksum(string input) {
			// The register is reset first because HashFinal leaves it unchanged, so the previous
			// call's state would otherwise carry over.
			lock (defaultOne) {
				defaultOne.Initialize();
				return toCrc32(defaultOne.ComputeHashBytes(input));
			}
		}
		
		/// <summary>
		///     convenient one-shot CRC algoritm
		/// </summary>
		/// <param name="input"></param>
		public static Int32 ComputeChecksum(System.IO.Stream input) {
			lock (defaultOne) {
				defaultOne.Initialize();
				return toCrc32(defaultOne.ComputeHashBytes(input));
			}
		}
		
		/// <summary>
		///     convenient one-shot CRC algoritm
		/// </summary>
		/// <param name="input"></param>
		public static Int32 ComputeChecksum(byte[] input) {
			lock (defaultOne) {
				defaultOne.Initialize();
				return toCrc32(defaultOne.ComputeHashBytes(input));
			}
		}
		
		/// <summary>
		///     convenient one-shot CRC algoritm
		/// </summary>
		/// <param name="input"></param>
		public static Int32 ComputeChecksum(byte[] input, int offset, int leght) {
			lock (defaultOne) {
				defaultOne.Initialize();
				return toCrc32(defaultOne.ComputeHashBytes(input, offset, leght));
			}
		}
		
		/// <summary>
		///     multiple-shot CRC32 calculation
		/// </summary>
		/// <param name="input">input to calculate CRC on</param>
		public byte[] ComputeHashBytes(string input) {
			byte[] byteData = System.Text.Encoding.UTF8.GetBytes(input);
			return this.ComputeHashBytes(byteData);
		}

		/// <summary>
		///     multiple-shot CRC32 calculation
		/// </summary>
		/// <param name="input"></param>
		public byte[] ComputeHashBytes(System.IO.Stream input) {
			unchecked {
				// read data 4k block at a time and calculate
				int readBytes;
				byte[] buffer = new byte[4096];
				// Read may return fewer than 4096 bytes, so only the count actually read is
				// hashed; a return of 0 marks the end of the stream.
				while ((readBytes = input.Read(buffer, 0, 4096))>0)
					HashCore(buffer, 0, readBytes);
				// The register is not reset here, so a second call on the same instance continues
				// from this one's state unless Initialize is called first.
				return HashFinal();
			}
		}
		
		/// <summary>
		///     multiple-shot CRC32 calculation
		/// </summary>
		/// <param name="input"></param>
		public byte[] ComputeHashBytes(byte[] input) {
			return ComputeHashBytes(input, 0, input.Length);
		}
		
		/// <summary>
		///     multiple-shot CRC32 calculation
		/// </summary>
		/// <param name="input"></param>
		public byte[] ComputeHashBytes(byte[] input, int offset, int length) {
			unchecked {
				HashCore(input, offset, length);
				return HashFinal();
			}
		}
		
		/// <summary>
		/// Reflected (LSB-first) table: each byte value is shifted right eight times, XORing in the
		/// polynomial whenever a 1 bit drops out.
		/// </summary>
		private static uint[] InitializeTable(uint polynom) {
			unchecked {
				uint temp;
				uint[] createTable = new uint[256];
				for (int i = 0; i<256; i++) {
					temp = (uint) i;
					for (int j = 8; j>0; j--) {
						if ((temp & 1)==1)
							temp = (temp >> 1) ^ polynom;
						else
							temp >>= 1;
					}
					createTable[i] = temp;
				}
				return createTable;
			}
		}

		/// <summary>
		/// Each byte is XORed into the low byte of the register to pick a table entry, and the
		/// register is then shifted down 8 bits.
		/// </summary>
		protected override void HashCore(byte[] array, int ibStart, int cbSize) {
			unchecked {
				for (int i = ibStart; i<ibStart + cbSize; i++)
					InternalResults = table[(InternalResults & 0xFF) ^ array[i]] ^ (InternalResults >> 8);
			}
		}

		protected override byte[] HashFinal() {
			unchecked {
				byte[] hashBuffer = new byte[4];
				// Final XOR with the seed; bytes are then written low byte first, so toCrc32 reads
				// them back as the same 32-bit value.
				ulong finalHash = InternalResults ^ DefaultSeed;
				hashBuffer[0] = (byte) ((finalHash >> 0) & 0xFF);
				hashBuffer[1] = (byte) ((finalHash >> 8) & 0xFF);
				hashBuffer[2] = (byte) ((finalHash >> 16) & 0xFF);
				hashBuffer[3] = (byte) ((finalHash >> 24) & 0xFF);
				return hashBuffer;
			}
		}
		
		/// <summary>
		/// The value becomes signed, so checksums with the top bit set come out negative.
		/// </summary>
		private static Int32 toCrc32(byte[] buffer) {
			return BitConverter.ToInt32(buffer, 0);
		}
	}
}
