/// <summary>
/// Limited aura text keys: messages and Title_MaxLevel at 100 to 104, then command names counting
/// up from CommandName_None at 200 to CommandName_ParamUpRange at 214.
/// </summary>
public enum HomeLimitedAuraEnum
{
	Msg_Unacquired = 100,
	Msg_Level,
	Msg_MaxLevelGauge,
	Msg_MaxLevel,
	
	Title_MaxLevel,
	
	CommandName_None = 200,
	CommandName_AddSkillPhase,
	CommandName_AddSkillAttack,
	CommandName_Resurrect,
	CommandName_ParamUpInNoMove,
	CommandName_DoubleAttack,
	CommandName_AddHpHeal,
	CommandName_CriticalInStun,
	CommandName_SpHealAtClearMap,
	CommandName_SpNoCost,
	CommandName_ParamUpInAutoMode,
	CommandName_HpHealAtFront,
	CommandName_AttackRange,
	CommandName_HpNoDamage,
	CommandName_ParamUpRange,
}
