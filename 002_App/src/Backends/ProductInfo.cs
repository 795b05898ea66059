/*
 * Product or purchase record that serializes to and from bytes through SerializerBase. WriteData
 * writes five strings and then the price, and ReadData reads them back in the same order.
 */
namespace Backends
{
	using UnityEngine;
    using App;
	
	public class ProductInfo : SerializerBase
	{
		public string Sku { get; private set; }
		public string PurchaseTime { get; private set; }
		public string Signature { get; private set; }
		public string PurchaseToken { get; private set; }
		public string PriceCurrencyCode { get; private set; }
		public float PriceAmountMicros { get; private set; }

		public ProductInfo(byte[] data)
		{
			LoadBytes(data);
		}

		public ProductInfo(string sku, string purchaseTime, string signature, string purchaseToken, string priceCurrencyCode, float priceAmountMicros)
		{
			this.Sku = sku;
			this.PurchaseTime = purchaseTime;
			this.Signature = signature;
			this.PurchaseToken = purchaseToken;
			this.PriceCurrencyCode = priceCurrencyCode;
			this.PriceAmountMicros = priceAmountMicros;
		}

		protected override void WriteData()
		{
			WriteString(this.Sku);
			WriteString(this.PurchaseTime);
			WriteString(this.Signature);
			WriteString(this.PurchaseToken);
			WriteString(this.PriceCurrencyCode);
			// The price is stored as a rounded integer count of hundredths: 1.234 becomes
			// RoundToInt(123.4) = 123 and reads back as 1.23.
			WriteInt32(Mathf.RoundToInt(this.PriceAmountMicros * 100f));
		}

		protected override void ReadData()
		{
			// The reads must stay in the same order as the writes in WriteData, or every later
			// field picks up another field's value.
			this.Sku = ReadString();
			this.PurchaseTime = ReadString();
			this.Signature = ReadString();
			this.PurchaseToken = ReadString();
			this.PriceCurrencyCode = ReadString();
			this.PriceAmountMicros = ReadInt32() / 100f;
		}
	}
}
