/*
 * Carries one connection state report: a connected flag, a failed flag, and an error text that
 * exists only for failures. The flags are written as 0/1 integers. The text follows only when the
 * failed flag is set, so ReadData must check that flag before reading it.
 */
using App;
namespace Backends {
	
	/**
	 * Класс состояния соединения с сервисом
	 */
	public class ConnectionChangedMessage : SerializerBase {
		// Поле
		bool connected;
		// Поле
		bool failed;
		// Поле
		string errorMessage;

		internal ConnectionChangedMessage() {}

		internal ConnectionChangedMessage(string data) {
			base.LoadFromBase64(data);
		}

		public bool IsConnected() {
			return connected;
		}
		// Метод

		void SetConnected(bool value) {
			connected = value;
		}

		public bool HasFailed() {
			return failed;
		}
		// Метод

		void SetFailed(bool value) {
			failed = value;
		}

		public string ErrorMessage() {
			return errorMessage;
		}
		// Метод

		void SetErrorMessage(string value) {
			errorMessage = value;
		}

		protected override void WriteData() {
			base.WriteInt32((!IsConnected()) ? 0 : 1);
			base.WriteInt32((!HasFailed()) ? 0 : 1);
			if (HasFailed()) {
				WriteString(ErrorMessage());
			}
		}

		protected override void ReadData() {
			// Cleared first so that a message without the failure flag reports a null error text.
			SetErrorMessage(null);
			SetConnected(ReadInt32() != 0);
			SetFailed(ReadInt32() != 0);
			if (HasFailed()) {
				SetErrorMessage(ReadString());
			}
		}
	}
}
