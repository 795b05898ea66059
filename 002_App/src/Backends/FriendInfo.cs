namespace Backends
{
	/// <summary>
	/// A friend from the games service's social graph.
	/// </summary>
	public class FriendInfo
	{
		public string Id;
		public string DisplayName;
		public string ImageUrl;
	}
}
