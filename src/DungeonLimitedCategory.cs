/// <summary>
/// Limit categories: None is 0 and the rest count up 1 to 5.
/// </summary>
public enum DungeonLimitedCategory
{
	None = 0,
	Type,
	Attr,
	Rare,
	Cost,
	DoubleCharacter,
}
