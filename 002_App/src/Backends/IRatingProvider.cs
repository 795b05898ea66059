namespace Backends
{
	/// <summary>
	/// Supplies the team rating that matchmaking filters by.
	/// </summary>
	public interface IRatingProvider
	{
		int TeamScore { get; }
	}
}
