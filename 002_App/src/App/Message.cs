namespace App
{
	/// <summary>
	/// A message handed to an IMessageSink; the sink contract only passes it on.
	/// </summary>
	public class Message
	{
	}
}
