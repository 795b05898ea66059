/// <summary>
/// How an item is paid for: a normal price or watching a video.
/// </summary>
public enum ShopPriceType
{
	Normal,
	ViewVideo
}
