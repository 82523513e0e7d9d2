/*
 * Turns a tapped map position into a skill target, stored in the shared skillTarget field, either
 * for a character's skill or for an activation that has no user. Both entry points convert the
 * position with GetSkillMapPosition, build type and attribute masks from the skill's filter, and
 * then branch on skill.targetType to one of the GetSkillTarget helpers. For a skill with a user,
 * the ally and enemy branches swap searches depending on whether the user is an attacker. The
 * no-user path treats the Range variants like the plain ones. Arena battles skip all of this and
 * go through CheckAISkillPosition.
 */
using UnityEngine;

/* 戦闘中の管理を行うクラス : スキル対象の指定（タッチ位置からターゲットを決める） */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// スキルのフィルター（タイプ・属性）をマスクにする。フィルター無しは全て対象(-1)。
	/// </summary>
	private static void GetSkillTargetMask(Skill skill, out int typeMask, out int attrMask)
	{
		// -1 has every bit set, so a skill without a filter passes every type and attribute bit.
		typeMask = -1;
		attrMask = -1;
		if (skill.isEnableFilter)
		{
			PlayerParamInfo.MakeFilterMask(skill.filter, out typeMask, out attrMask);
		}
	}

	/// <summary>
	/// 指定位置からスキルのターゲット（skillTarget）を決める。見つからなければ null。
	/// 味方・敵は使用者から見た向きで、使用者が敵なら敵側が「味方」になる。
	/// アリーナでは味方・相手とも Defender なので CheckAISkillPosition で決める。
	/// </summary>
	private void SetSkillPosition(Vector2 mapPosition, Chara skillChara, Skill skill)
	{
		// Missing input clears the target instead of keeping the previous one, so callers can
		// treat null as "no target".
		if (skillChara == null || skill == null)
		{
			skillTarget = null;
			return;
		}
		if (isArena)
		{
			// Arena gets the raw mapPosition, not the value converted by GetSkillMapPosition.
			skillTarget = CheckAISkillPosition(mapPosition, (Defender)skillChara, skill);
			return;
		}

		Vector2 position = GetSkillMapPosition(mapPosition);
		int typeMask, attrMask;
		GetSkillTargetMask(skill, out typeMask, out attrMask);
		// The user's side picks which list each Defender or Attacker case searches. For example,
		// an attacker using a Defender-type skill searches the attacker side.
		bool isAttackerSkill = skillChara.isAttacker;

		switch (skill.targetType)
		{
		case Skill.TargetType.Chara:
			skillTarget = GetSkillTargetChara(position, typeMask, attrMask);
			break;
		case Skill.TargetType.Free:
			skillTarget = GetSkillTargetFree(position);
			break;
		case Skill.TargetType.Floor:
			skillTarget = GetSkillTargetFloor(position, skill);
			break;
		case Skill.TargetType.Wall:
			skillTarget = GetSkillTargetWall(position);
			break;
		case Skill.TargetType.Defender: // 指定した味方
			// The cast follows isAttacker. Only these own-side branches pass the user and the
			// skill on to the lookup.
			skillTarget = isAttackerSkill
				? GetSkillTargetAttacker(position, typeMask, attrMask, (Attacker)skillChara, skill)
				: GetSkillTargetDefender(position, typeMask, attrMask, (Defender)skillChara, skill);
			break;
		case Skill.TargetType.Attacker: // 指定した敵
			// Enemy lookups get only the position and masks, with no user or skill.
			skillTarget = isAttackerSkill
				? GetSkillTargetDefender(position, typeMask, attrMask)
				: GetSkillTargetAttacker(position, typeMask, attrMask);
			break;
		case Skill.TargetType.RangeDefender: // 射程内にいる指定した味方
			// Range variants hand skillChara to the lookup, unlike the plain enemy cases.
			skillTarget = isAttackerSkill
				? GetSkillTargetRangeAttacker(position, typeMask, attrMask, skillChara)
				: GetSkillTargetRangeDefender(position, typeMask, attrMask, skillChara);
			break;
		case Skill.TargetType.RangeAttacker: // 射程内にいる指定した敵
			skillTarget = isAttackerSkill
				? GetSkillTargetRangeDefender(position, typeMask, attrMask, skillChara)
				: GetSkillTargetRangeAttacker(position, typeMask, attrMask, skillChara);
			break;
		default:
			// 選択の無いスキルは使用者自身
			skillTarget = GetSkillTargetMe(position, typeMask, attrMask, skillChara, skill);
			break;
		}
	}

	/// <summary>
	/// 使用者のいない発動（瘴気の書など）のターゲットを指定位置から決める。
	/// 味方・敵はプレイヤー側から見た向き。
	/// </summary>
	private void SetSkillPositionNoActuate(Vector2 mapPosition, Skill skill, SkillNoActuate noActuate)
	{
		if (skill == null)
		{
			skillTarget = null;
			return;
		}
		Vector2 position = GetSkillMapPosition(mapPosition);
		int typeMask, attrMask;
		GetSkillTargetMask(skill, out typeMask, out attrMask);

		switch (skill.targetType)
		{
		case Skill.TargetType.Chara:
			skillTarget = GetSkillTargetChara(position, typeMask, attrMask);
			break;
		case Skill.TargetType.Free:
			skillTarget = GetSkillTargetFree(position);
			break;
		case Skill.TargetType.Floor:
			skillTarget = GetSkillTargetFloor(position, skill);
			break;
		case Skill.TargetType.Wall:
			skillTarget = GetSkillTargetWall(position);
			break;
		// With no user, sides are fixed from the player's view, and each Range variant shares the
		// plain lookup for its side.
		case Skill.TargetType.Defender:
		case Skill.TargetType.RangeDefender:
			skillTarget = GetSkillTargetDefender(position, typeMask, attrMask);
			break;
		case Skill.TargetType.Attacker:
		case Skill.TargetType.RangeAttacker:
			skillTarget = GetSkillTargetAttacker(position, typeMask, attrMask);
			break;
		default:
			// The fallback has no character to pass, so it uses the NoActuate form of the self
			// lookup.
			skillTarget = GetSkillTargetMeNoActuate(position, typeMask, attrMask, skill);
			break;
		}
	}
}
