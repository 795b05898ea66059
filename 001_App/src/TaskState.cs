/// <summary>
/// Task progress from locked through active to complete, numbered 0 to 2.
/// </summary>
public enum TaskState
{
	Locked = 0,
	Active = 1,
	Complete = 2
}
