/// <summary>
/// Bonus item name entries from 0 to 7, with None at 6 and SecondOfFp at 7.
/// </summary>
public enum JewelBonusDialogEnum
{
	BonusItemName_Jewel,
	BonusItemName_Jenny,
	BonusItemName_Fp,
	BonusItemName_NorGem,
	BonusItemName_RareGem,
	BonusItemName_SpGem,
	BonusItemName_None,
	BonusItemName_SecondOfFp
}
