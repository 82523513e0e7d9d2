/// <summary>
/// Jewel bonus kinds: First at 0, the default, and Regular at 1.
/// </summary>
public enum JewelBonusType
{
	First,
	Regular
}
