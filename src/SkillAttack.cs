/// <summary>
/// Words of an "attack" or "armorpierce" skill script. "attack x2.5" hits for 2.5 times the
/// caster's attack (RateHP); "attack 300" deals a fixed 300 and ends after one hit (Damage); a
/// later word "drain" turns a rate attack into Drain. words[0] is the command and is skipped.
/// </summary>
public class SkillAttack
{
	public enum AttackType
	{
		Damage,
		Drain,
		RateHP,
	}

	public AttackType attackType = AttackType.RateHP;
	public float rate = 1.0f;
	public int damage;

	protected SkillAttack()
	{
	}

	public SkillAttack(string[] words)
	{
		if (words.Length > 1)
		{
			string word = words[1];
			float value;
			if (word.StartsWith("x") && float.TryParse(word.Substring(1), out value))
			{
				attackType = AttackType.RateHP;
				rate = value;
			}
			else if (int.TryParse(word, out damage))
			{
				attackType = AttackType.Damage;
			}
		}
		// Only a rate attack can drain; a fixed attack keeps its Damage type.
		for (int i = 2; i < words.Length; i++)
		{
			if (attackType == AttackType.RateHP && words[i].ToLower() == "drain")
			{
				attackType = AttackType.Drain;
			}
		}
	}

	/// <summary>
	/// A copy of the attack whose fixed damage is the share the reflecter sends back to the caster.
	/// </summary>
	public static SkillAttack ReflectToCaster(SkillAttack skillAttack, SkillEffectReflect reflecter)
	{
		SkillAttack reflected = skillAttack.Clone();
		reflected.damage = reflecter.GetDamageToCaster(skillAttack.damage);
		return reflected;
	}

	/// <summary>
	/// A copy of the attack whose fixed damage is the share the reflecting target still takes.
	/// </summary>
	public static SkillAttack ReflectToTarget(SkillAttack skillAttack, SkillEffectReflect reflecter)
	{
		SkillAttack reflected = skillAttack.Clone();
		reflected.damage = reflecter.GetDamageToTarget(skillAttack.damage);
		return reflected;
	}

	SkillAttack Clone()
	{
		// A shallow copy keeps the runtime type, so a reflected SkillDamage stays a SkillDamage.
		return (SkillAttack)MemberwiseClone();
	}
}
