/// <summary>
/// Words of a "damage" skill script. "damage 500" deals a fixed 500 (Damage); "damage 20%" deals
/// 20 percent of the target's HP (RateHP, with rate 20). It shares AttackType with SkillAttack.
/// </summary>
public class SkillDamage : SkillAttack
{
	public SkillDamage(string[] words)
	{
		attackType = AttackType.Damage;
		if (words.Length > 1)
		{
			string word = words[1];
			if (word.EndsWith("%"))
			{
				float value;
				if (float.TryParse(word.Substring(0, word.Length - 1), out value))
				{
					attackType = AttackType.RateHP;
					rate = value;
				}
			}
			else
			{
				int.TryParse(word, out damage);
			}
		}
	}
}
