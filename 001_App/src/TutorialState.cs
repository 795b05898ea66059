/// <summary>
/// Tutorial steps counting up from Start at 0. Overwatch and HealthBox come after Done, so Done is
/// not the highest value.
/// </summary>
public enum TutorialState
{
	Start = 0,
	UnitSelection,
	UnitMoving,
	TurnEnding,
	Shot,
	GoodShot,
	CoverUsing,
	GrenadeUsing,
	CameraRotation,
	Done,
	Overwatch,
	HealthBox
}
