namespace App.Expressions
{
	/// <summary>
	/// A contract for objects that can refresh themselves and supply a text label.
	/// </summary>
	public interface IDisplayable
	{
		void Refresh();
		string GetLabel();
	}
}
