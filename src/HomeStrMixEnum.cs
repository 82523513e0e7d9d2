/// <summary>
/// Entries grouped in blocks starting at 0, 10, 20, 30, 50 and 60; unnumbered members count up from
/// their block start.
/// </summary>
public enum HomeStrMixEnum
{
	Telop_StrMix,
	Msg_NotMoney,
	Msg_NoMaterial,
	Label_bonusText,
	Label_ErrorLevelAndSkillLevelMax,
	Label_EvoMaterialIsMuching,
	Telop_SkillMix = 10, // 0x0000000A
	Label_SkillBonusText,
	Label_ErrorSkillLevelMax,
	Label_ErrorOverSkillUp,
	Telop_AbilityMix = 20, // 0x00000014
	Label_AbilityBonusText,
	Label_ErrorAbilityMax,
	Label_ErrorOverAbilityUp,
	Label_NonValidRare,
	Telop_BoostMix = 30, // 0x0000001E
	Label_BoostBonusText,
	Label_ErrorBoostMax,
	Label_WarningBoostUpAndOver,
	/// <summary>
	/// Counting up from 50, Label_BaseUnitHaveLimitedAura is 53.
	/// </summary>
	Telop_Effect = 50, // 0x00000032
	Label_MixBonus_BigSuccess,
	Label_MixBonus_SuperSuccess,
	Label_BaseUnitHaveLimitedAura,
	/// <summary>
	/// Label_bonusText_DoubleChara_2 follows as 61.
	/// </summary>
	Label_bonusText_DoubleChara_1 = 60, // 0x0000003C
	Label_bonusText_DoubleChara_2
}
