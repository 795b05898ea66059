using App;

namespace Backends
{
	/// <summary>
	/// A failed multiplayer request: the match it concerns, an error code and a message. It comes
	/// either from the game's own backends or, as a native message, from the games service.
	/// Codes: -1 not supported or rejected, -2 not found, -3 wrong state, -4 wrong turn,
	/// -10 connection failed, -11 connect error.
	/// </summary>
	public class MatchError : SerializerBase
	{
		public string MatchId;
		public int Code;
		public string Message;

		public MatchError(string matchId, int code, string message)
		{
			MatchId = matchId;
			Code = code;
			Message = message;
		}

		public MatchError(string data)
		{
			LoadFromBase64(data);
		}

		protected override void WriteData()
		{
			WriteString(MatchId);
			WriteInt32(Code);
			WriteString(Message);
		}

		protected override void ReadData()
		{
			MatchId = ReadString();
			Code = ReadInt32();
			Message = ReadString();
		}
	}
}
