/// <summary>
/// Mission progress: in process, completed or failed, explicitly numbered 0 to 2.
/// </summary>
public enum MissionState
{
	InProcess = 0,
	Completed = 1,
	Failed = 2
}
