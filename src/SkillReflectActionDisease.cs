
/// <summary>
/// Reflected disease action. It adds no data, and IsValid requires all four base fields, the skill
/// included, to be non-null.
/// </summary>
public class SkillReflectActionDisease : SkillReflectAction
{
	public SkillReflectActionDisease(Chara caster, Skill skill, Chara target, SkillEffectReflect reflecter) : base(caster, skill, target, reflecter)
	{
	}

	public override bool IsValid()
	{
		return this.caster != null && this.skill != null && this.target != null && this.reflecter != null;
	}
}
