/*
 * Applies the current map's skills to units as automatic effects tagged AutoType.Map, so they can
 * be removed as a group. ApplyMapSkill covers one defender or attacker and filters each skill by
 * side. ClearMapSkill strips the tagged effects from defenders, active attackers and waiting
 * attackers, then empties mapSkillList.
 */
using UnityEngine;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : マップスキル（マップごとにかかる自動効果） */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// このマップにマップスキルがあるか。
	/// </summary>
	private bool CheckMapSkill()
	{
		return mapSkillList.Count > 0;
	}

	/// <summary>
	/// 味方にマップスキルをかける。isReapply のときは、かかっていたマップスキルの効果を外してからかけ直す
	/// （退場・再登場などで効果が重ならないように）。
	/// </summary>
	private void ApplyMapSkill(Defender defender, bool isReapply)
	{
		if (defender == null || !defender.isAlive)
		{
			return;
		}
		if (isReapply)
		{
			// Removing the effects first keeps a reapply from stacking the same effects twice.
			RemoveMapSkillEffects(defender);
		}
		foreach (Skill skill in mapSkillList)
		{
			if (!IsApplyMapSkillDefender(skill)) continue;
			ApplyMapSkillTo(defender, skill);
		}
	}

	/// <summary>
	/// 出現した敵にマップスキルをかける。
	/// </summary>
	private void ApplyMapSkill(Attacker attacker)
	{
		if (attacker == null || !attacker.isAlive)
		{
			return;
		}
		foreach (Skill skill in mapSkillList)
		{
			if (!IsApplyMapSkillAttacker(skill)) continue;
			ApplyMapSkillTo(attacker, skill);
		}
	}

	/// <summary>
	/// マップ移動時に、全員からマップスキルの効果を外し、リストを空にする。
	/// 次のマップのスキルは CreateMapSkill で作り直される。
	/// </summary>
	private void ClearMapSkill()
	{
		foreach (Defender defender in defenders)
		{
			RemoveMapSkillEffects(defender);
		}
		foreach (Attacker attacker in attackers)
		{
			RemoveMapSkillEffects(attacker);
		}
		foreach (Attacker attacker in waitAttackers)
		{
			RemoveMapSkillEffects(attacker);
		}
		mapSkillList.Clear();
	}

	private static void RemoveMapSkillEffects(Chara chara)
	{
		// Only Map-tagged effects are removed. Skill and other auto effects stay.
		chara.skillEffects.RemoveAll(se => se._isAutoSkill == SkillEffect.AutoType.Map);
	}

	/// <summary>
	/// マップスキルの対象は Chara / Defender / Attacker 指定なので、かける相手を skillTarget にしてから
	/// 自動発動させ、元の skillTarget に戻す。
	/// </summary>
	private void ApplyMapSkillTo(Chara chara, Skill skill)
	{
		// skillTarget is shared state that ApplyAutoSkill reads. It is swapped to this unit and
		// put back afterwards.
		SkillTarget keepTarget = skillTarget;
		skillTarget = new SkillTarget(chara);
		if (chara.isAttacker)
		{
			ApplyAutoSkill((Attacker)chara, skill, SkillEffect.AutoType.Map);
		}
		else
		{
			ApplyAutoSkill((Defender)chara, skill, SkillEffect.AutoType.Map);
		}
		skillTarget = keepTarget;
	}
}
