/// <summary>
/// HxM condition vocabulary: categories, targets, comparison signs, player roles, reward kinds, and
/// map and unit condition types. All members are implicit from 0, so each enum's first member is
/// its default.
/// </summary>
public static class HxMType
{
	public enum CategoryType
	{
		Map,
		Unit
	}

	public enum TargetType
	{
		Player,
		Enemy,
		None
	}

	public enum SignType
	{
		Equal,
		UnderOrEqual,
		OverOrEqual
	}

	public enum TargetPlayerType
	{
		Leader,
		Attacker,
		LSupporter,
		ASupporter,
		FSupporter,
		Friend
	}

	public enum RewardType
	{
		Jewel,
		Jenny,
		Fp,
		GemNormal,
		GemRare,
		GemSpecial,
		Unit
	}

	public enum MapConditionType
	{
		AllClear,
		Damage,
		BadState,
		UseSkillCount,
		Timer,
		CharaChangeCount,
		ItemGetCount,
		DeadCount,
		SingleTypeTeam,
		TeamUnUseType,
		TeamInNum
	}

	public enum UnitConditionType
	{
		Damage,
		BadState,
		UseSkillCount
	}
}
