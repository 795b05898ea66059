/// <summary>
/// Kinds of object on the tactical map. NotDefined is 0, the enum's default when no value is set.
/// </summary>
public enum TacticThingType
{
	NotDefined,
	HealthBox,
	ReliefAidBox,
	RadioactiveBarrel,
	LandMine,
	LootBox,
	Checkpoint,
	OilDrum,
	FireExtinguisherBox
}
