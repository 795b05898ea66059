/// <summary>
/// The version of this build, as the build writes it.
/// </summary>
public static class ReleaseInfo
{
	public static string Version
	{
		get { return "1.0"; }
	}
}
