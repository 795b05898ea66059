namespace MeshGeneration
{
	/// <summary>
	/// The offer to buy a mission bonus: its price and the sprite (in the common atlas) of the
	/// currency it is paid in. A price of 0 means the bonus cannot be bought.
	/// </summary>
	public class MissionBonus
	{
		public int Price;

		public string PriceIcon;

		public bool CanBuy()
		{
			return Price > 0;
		}
	}
}
