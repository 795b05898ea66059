using System.Text;

namespace App
{
	/// <summary>
	/// One handler of a SelectorChain: the result for the input, or null to pass the input on. log
	/// may be null.
	/// </summary>
	public delegate TResult SelectorFunc<TInput, TResult>(TInput input, StringBuilder log);

	public partial class SelectorChain<TInput, TResult>
	{
		/// <summary>
		/// The node that holds this handler, or null when it was never added.
		/// </summary>
		private ChainNode FindNode(SelectorFunc<TInput, TResult> handler)
		{
			for (ChainNode node = head; node != null; node = node.next)
			{
				if (node.handler == handler)
				{
					return node;
				}
			}
			return null;
		}
	}
}
