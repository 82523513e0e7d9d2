/// <summary>
/// Telop is 0; the category keys run from Category_Mu at 10 to 14.
/// </summary>
public enum HomeAuraBookDetailEnum
{
	Telop,
	Category_Mu = 10,
	Category_Attack,
	Category_Support,
	Category_Heal,
	Category_Special,
}
