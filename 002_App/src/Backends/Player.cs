namespace Backends {
	
	using Tools.GameApi;
	
	//a data object that represents a player
    public class Player : App.SerializerBase {

		private string name;

		private string detail;

		private string extra;

		internal Player(string name, string detail, string extra) {
			SetName(name);
			SetDetail(detail);
			SetExtra(extra);
		}

		//convert from bytes to object
		internal Player(byte[] bytes) {
			LoadBytes(bytes);
		}

		//convert from bytes to object
		internal Player(System.IO.MemoryStream stream) {
			// Reads from the caller's current stream position, so a GameState can embed players
			// inline.
			LoadStream(stream);
		}

		//gets name
		public string Name {
			get { return name; }
		}

		private void SetName(string value) {
			name = value;
		}

		//gets detail
		public string Detail {
			get { return detail; }
		}

		private void SetDetail(string value) {
			detail = value;
		}

		//gets extra
		public string Extra {
			get { return extra; }
		}

		private void SetExtra(string value) {
			extra = value;
		}

		//convert object to bytes
		protected override void WriteData() {
			// Name, detail and extra are written in this order and must be read back in the same
			// order.
			WriteString(Name);
			WriteString(Detail);
			WriteString(Extra);
		}

		//convert bytes to object
		protected override void ReadData() {
			SetName(ReadString());
			SetDetail(ReadString());
			SetExtra(ReadString());
		}
	}
}
