/*
 * Picks a result for an input by asking handlers in descending priority order and taking the first
 * answer that is not null. When no handler answers, it returns the value given to the constructor.
 * Handlers live in a singly linked list starting at head, which AddHandler keeps sorted and Select
 * only walks. An optional StringBuilder gets a line naming the chosen result or the default.
 */
using System.Text;
using Backends;
using UnityEngine;

namespace App
{
	public partial class SelectorChain<TInput, TResult>
	{
		private TResult defaultValue;

		private ChainNode head;

		public SelectorChain(TResult defaultValue)
		{
			this.defaultValue = defaultValue;
		}

		public TResult Select(TInput input)
		{
			return Select(input, null);
		}

		public TResult Select(TInput input, StringBuilder log)
		{
			ChainNode node = head;
			while (node != null)
			{
				// A null result means this handler has no answer, so the walk moves on to the next
				// one.
				TResult result = node.handler(input, log);
				if (result != null)
				{
					if (log != null)
					{
						log.Append("SELECTED: " + result + "\n");
					}
					return result;
				}
				node = node.next;
			}
			if (log != null)
			{
				log.Append("SELECTED DEFAULT: " + this.defaultValue + "\n");
			}
			return this.defaultValue;
		}

		public void AddHandler(int priority, SelectorFunc<TInput, TResult> handler)
		{
			// Re-adding a handler reuses its node to change its priority; the node is unlinked
			// first, so it moves to its new place.
			ChainNode node = FindNode(handler);
			if (node == null)
			{
				node = new ChainNode(handler);
			}
			else if (head == node)
			{
				head = node.next;
			}
			else
			{
				ChainNode before = head;
				while (before.next != node) before = before.next;
				before.next = node.next;
			}
			node.priority = priority;
			ChainNode previous = null;
			ChainNode current = head;
			for (;;)
			{
				if (current == null)
				{
					if (previous == null)
					{
						head = node;
					}
					else
					{
						previous.next = node;
						// Clears a link that a reused node may still carry from its old position.
						node.next = null;
					}
					break;
				}
				// Inserts before the first node with strictly lower priority, so among equal
				// priorities the newest goes last. Example: with priorities 10, 5, adding 5 gives
				// 10, 5, 5 (new); adding 7 then gives 10, 7, 5, 5.
				if (current.priority < priority)
				{
					if (previous == null)
					{
						head = node;
						node.next = current;
					}
					else
					{
						previous.next = node;
						node.next = current;
					}
					break;
				}
				previous = current;
				current = current.next;
			}
		}

		public class ChainNode
		{
			public readonly SelectorFunc<TInput, TResult> handler;

			public int priority;

			public ChainNode next;

			public ChainNode(SelectorFunc<TInput, TResult> handler)
			{
				this.handler = handler;
			}
		}
	}
}
