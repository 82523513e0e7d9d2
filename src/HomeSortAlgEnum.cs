/// <summary>
/// Sort type names take 0 to 16 in order, e.g. SortTypeName_Cost is 9; the two tab names sit apart
/// at 100 and 101.
/// </summary>
public enum HomeSortAlgEnum
{
	SortTypeName_Type,
	SortTypeName_Id,
	SortTypeName_Attr,
	SortTypeName_Hp,
	SortTypeName_AtkPow,
	SortTypeName_AtkSpeed,
	SortTypeName_AtkRange,
	SortTypeName_Recovery,
	SortTypeName_Level,
	SortTypeName_Cost,
	SortTypeName_Rare,
	SortTypeName_Favorite,
	SortTypeName_MixCount,
	SortTypeName_GetDate,
	SortTypeName_HRank,
	SortTypeName_AccTime,
	SortTypeName_RegistOrder,
	TabName_Sort = 100, // 0x00000064
	TabName_Filter = 101 // 0x00000065
}
