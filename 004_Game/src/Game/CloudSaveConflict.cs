namespace Game
{
	/// <summary>
	/// The cloud-save conflict: GuiStyles.ShowCopyDialog asks which copy of the saves to keep.
	/// </summary>
	public class CloudSaveConflict
	{
		public enum CopyOrigin
		{
			Local,
			Remote
		}
	}
}
