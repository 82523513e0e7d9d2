/// <summary>
/// Skill.type values given to skills the battle makes for itself rather than reads from the
/// master data.
/// </summary>
public static class SkillType
{
	// 一定時間ダメージを受けない（自分自身）
	public const int NoDamage = (int)Skill.TargetType.Self;
}
