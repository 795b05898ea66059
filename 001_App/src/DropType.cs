	/// <summary>
	/// Kinds of item a drop can contain, explicitly numbered 0 to 4.
	/// </summary>
	public enum DropType
	{
		MedKit = 0,
		SkillRecovery = 1,
		OilDrum = 2,
		RadioactiveDrum = 3,
		FireExtinguisherBox = 4
	}
