namespace App
{
	/// <summary>
	/// A read-only, indexed view of a list that its owner keeps filling (friends, roster entries).
	/// </summary>
	public interface IFriendsView<T>
	{
		int Count { get; }

		T this[int index] { get; }

		int IndexOfFrom(T item, int index);

		int IndexOfRange(T item, int index, int count);
	}
}
