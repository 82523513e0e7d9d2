/// <summary>
/// Bit flags: Character 1, AuraBook 2 and Other 4, with All at 7 combining all three.
/// </summary>
public enum TreasureDropRewardType
{
	Character = 1,
	AuraBook = 2,
	Other = 4,
	All = 7
}
