namespace App
{
	/// <summary>
	/// A collection that hands out its items as a fresh array.
	/// </summary>
	public interface IArraySource<T>
	{
		T[] ToArray();
	}
}
