namespace UnityEngine.Advertisements.Optional {
	/// <summary>
	/// Class containing options for Advertisement show calls.
	/// </summary>
	public class ShowOptionsExtended : ShowOptions {
		/// <summary>
		/// Null until SetGamerSid is called; this class returns it from GetSkipDisabled.
		/// </summary>
		private string _gamerSid = null;

		/// <summary>
		/// SID of the user so that it can be reported back to server when ad is ended.
		/// This is used when rewarded ad is viewed and SID identifies the user.
		/// </summary>
		public new string GetSkipDisabled() {
			return _gamerSid;
		}

		public void SetGamerSid(string value) {
			_gamerSid = value;
		}
	}
}
