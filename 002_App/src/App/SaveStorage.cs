using System.Collections.Generic;
using App.Data;

namespace App
{
	/// <summary>
	/// The game's save documents by name, as they are held in memory; a debug report attaches each
	/// of them.
	/// </summary>
	public static class SaveStorage
	{
		public static readonly Dictionary<string, DataNode> Documents = new Dictionary<string, DataNode>();
	}
}
