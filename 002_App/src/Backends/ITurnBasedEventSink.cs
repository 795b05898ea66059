namespace Backends
{
	/// <summary>
	/// A turn-based multiplayer backend: the games service's or Unity multiplayer's.
	/// </summary>
	public interface ITurnBasedEventSink
	{
	}
}
