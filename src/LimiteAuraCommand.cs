/// <summary>
/// Holds one parsed aura command and hands out typed views of it. Each Get method builds a new
/// object of the matching command class from this instance through that class's copy constructor,
/// so the view owns cloned value arrays and later edits on either side do not reach the other. No
/// getter checks the stored command, so the caller picks the view that fits it.
/// </summary>
public class LimiteAuraCommand : LimiteAuraCommandBase
{
	public LimiteAuraCommand()
	{
	}

	/// <summary>
	/// Copies enabled, command and clones of both value arrays from the given command.
	/// </summary>
	public LimiteAuraCommand(LimiteAuraCommandBase commandBase)
	{
		ImportValue(commandBase);
	}

	/// <summary>
	/// Reading a mismatched view does not fail; it just reinterprets the same four int and four
	/// float slots under another command's property names.
	/// </summary>
	public LimitedAuraCommandAddSkillPhase GetCommandAddSkillPhase()
	{
		return new LimitedAuraCommandAddSkillPhase(this);
	}

	public LimitedAuraCommandAddSkillAttack GetCommandAddSkillAttack()
	{
		return new LimitedAuraCommandAddSkillAttack(this);
	}

	public LimitedAuraCommandResurrect GetCommandResurrect()
	{
		return new LimitedAuraCommandResurrect(this);
	}

	public LimitedAuraCommandParamUpInNoMove GetCommandParamUpInNoMove()
	{
		return new LimitedAuraCommandParamUpInNoMove(this);
	}

	public LimitedAuraCommandDoubleAttack GetCommandDoubleAttack()
	{
		return new LimitedAuraCommandDoubleAttack(this);
	}

	public LimitedAuraCommandAddHpHeal GetCommandAddHpHeal()
	{
		return new LimitedAuraCommandAddHpHeal(this);
	}

	public LimitedAuraCommandCriticalInStun GetCommandCriticalInStun()
	{
		return new LimitedAuraCommandCriticalInStun(this);
	}

	public LimitedAuraCommandSpHealAtClearMap GetCommandSpHealAtClearMap()
	{
		return new LimitedAuraCommandSpHealAtClearMap(this);
	}

	public LimitedAuraCommandSpNoCost GetCommandSpNoCost()
	{
		return new LimitedAuraCommandSpNoCost(this);
	}

	public LimitedAuraCommandParamUpInAutoMode GetCommandParamUpInAutoMode()
	{
		return new LimitedAuraCommandParamUpInAutoMode(this);
	}

	public LimitedAuraCommandHpHealAtFront GetCommandHpHealAtFront()
	{
		return new LimitedAuraCommandHpHealAtFront(this);
	}

	public LimitedAuraCommandAreaAttack GetCommandAreaAttack()
	{
		return new LimitedAuraCommandAreaAttack(this);
	}

	public LimitedAuraCommandHpNoDamage GetCommandHpNoDamage()
	{
		return new LimitedAuraCommandHpNoDamage(this);
	}

	public LimitedAuraCommandParamUpRange GetCommandParamUpRange()
	{
		return new LimitedAuraCommandParamUpRange(this);
	}

	public LimitedAuraCommandAddDisease GetCommandAddDisease()
	{
		return new LimitedAuraCommandAddDisease(this);
	}

	public LimitedAuraCommandHealAdd GetCommandHealAdd()
	{
		return new LimitedAuraCommandHealAdd(this);
	}
}
