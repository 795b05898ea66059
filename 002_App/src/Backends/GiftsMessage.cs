/*
 * Parses gift requests keyed by RequestId, and WriteData is empty, so this type is only read.
 * Expiry arrives as seconds remaining and is turned into an absolute tick time at the moment of
 * reading.
 */
using System;
using System.Collections.Generic;
using App;
namespace Backends {
	
	/**
	 * Класс подарков
	 */
	public class GiftsMessage : SerializerBase {
		public readonly Dictionary<string, GiftEntry> Gifts = new Dictionary<string, GiftEntry>();
		// Конструктор

		public GiftsMessage() {}
		// Конструктор

		public GiftsMessage(string data) {
			LoadFromBase64(data);
		}

		public class GiftEntry {
			public string Sender;
			public string RequestId;
			public bool IsNew;
			public string Payload;
			public bool IsSpecial;
			public long ExpiryTicks;
			// Конструктор

			public GiftEntry() {
			}

			public int SecondsRemaining() {
				// A tick is 100 ns, so 10,000,000 ticks make one second. The result turns negative
				// once the expiry has passed.
				return (int)((ExpiryTicks - DateTime.Now.Ticks) / 10000000L);
			}
		}

		protected override void WriteData() {
		}

		protected override void ReadData() {
			Gifts.Clear();
			int count = ReadInt32();
			for (int i = 0; i < count; i++) {
				GiftEntry gift = new GiftEntry();
				gift.Sender = ReadString();
				gift.RequestId = ReadString();
				gift.IsNew = ReadInt32() != 0;
				gift.Payload = ReadString();
				gift.IsSpecial = ReadInt32() != 0;
				// Example: a read value of 60 becomes now plus 600,000,000 ticks, so
				// SecondsRemaining returns 60 right after parsing and counts down from there.
				gift.ExpiryTicks = ReadInt32() * 10000000L + DateTime.Now.Ticks;
				Gifts.Add(gift.RequestId, gift);
			}
		}
	}
}
