
/// <summary>
/// Reflected attack. At construction the reflecter turns the original attack and damageAmount into
/// a reflected SkillAttack and a damage value for the caster and for the target. The base skill is
/// passed as null.
/// </summary>
public class SkillReflectActionDamage : SkillReflectAction
{
	public int damageToCaster;

	public int damageToTarget;

	public SkillAttack skillAttackToCaster;

	public SkillAttack skillAttackToTarget;

	public SkillReflectActionDamage(Chara caster, SkillAttack skillAttack, Chara target, SkillEffectReflect reflecter, int damageAmount) : base(caster, null, target, reflecter)
	{
		this.skillAttackToCaster = SkillAttack.ReflectToCaster(skillAttack, reflecter);
		this.skillAttackToTarget = SkillAttack.ReflectToTarget(skillAttack, reflecter);
		this.damageToCaster = reflecter.GetDamageToCaster(damageAmount);
		this.damageToTarget = reflecter.GetDamageToTarget(damageAmount);
	}

	public override bool IsValid()
	{
		// The skill is not checked because this subclass always stores null there.
		return this.caster != null & this.target != null && this.reflecter != null;
	}
}
