public partial class AttackList
{
	/// <summary>
	/// 通常攻撃のダメージ記録が一件でもあるか
	/// </summary>
	public bool IsAnyAttack()
	{
		return m_DamageAttackList.Count > 0;
	}

	/// <summary>
	/// スキルのダメージ記録が一件でもあるか
	/// </summary>
	public bool IsAnySkill()
	{
		return m_DamageSkillList.Count > 0;
	}
}
