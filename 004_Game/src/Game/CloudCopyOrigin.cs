namespace A
{
	/// <summary>
	/// The cloud-save conflict: GuiStyles.ShowCopyDialog asks which copy of the saves to keep.
	/// </summary>
	public class i
	{
		public enum CopyOrigin
		{
			Local,
			Remote
		}
	}
}
