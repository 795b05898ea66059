using System;

namespace UnityEngine.Advertisements {
	/// <summary>
	/// Class containing options for Advertisement show calls.
	/// At this moment we support callback functionality.
	/// Callback is invoked when user finishes ad from specific zone.
	/// </summary>
	public class ShowOptions {
		/// <summary>
		/// False unless SetSkipDisabled is called.
		/// </summary>
		private bool _skipDisabled;
		/// <summary>
		/// Null means no result callback has been registered.
		/// </summary>
		private Action<ShowResult> _resultCallback = null;
		
		public bool GetSkipDisabled() {
			return _skipDisabled;
		}

		public void SetSkipDisabled(bool value) {
			_skipDisabled = value;
		}

		/// <summary>
		/// Callback which is invoked when ad is finished. Result is an redeem type
		/// which describes user behaviour while watching an ad.
		/// </summary>
		public Action<ShowResult> GetResultCallback() {
			return _resultCallback;
		}

		public void SetResultCallback(Action<ShowResult> value) {
			_resultCallback = value;
		}
	}
}
