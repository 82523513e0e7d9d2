/*
 * Chooses who or where a skill lands. GetSkillTargets turns a skill's target type into a list of
 * SkillTarget entries for a character that has fired it. Arena battles go to a separate arena
 * routine, and the skill's filter masks narrow the list when filtering is on. SetAISkillPosition
 * picks one target for a computer-controlled attacker: it prefers the character that attacker is
 * already aiming at and otherwise searches outward from a clamped map position. IsSkillNoActuate
 * tells whether the pending skill has no casting character, and the confirm handlers use it to
 * pick their path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// スキルを実行したキャラのターゲットリストを作る
	/// </summary>
	private List<SkillTarget> GetSkillTargets(Chara skillChara, Skill skill)
	{
		// Arena battles use their own targeting, and the cast assumes the caster there is a
		// Defender; an Attacker reaching this line would throw InvalidCastException.
		if (isArena)
		{
			return GetArenaSkillTargets((Defender)skillChara, skill);
		}

		List<SkillTarget> skillTargets = new List<SkillTarget>();

		switch (skill.targetType)
		{
		// Only living units are collected, with all attackers placed ahead of all defenders in the
		// list.
		case Skill.TargetType.AllUnit:
			foreach (Attacker attacker in attackers)
			{
				if (attacker.isAlive)
				{
					skillTargets.Add(new SkillTarget(attacker));
				}
			}
			foreach (Defender defender in defenders)
			{
				if (defender.isAlive)
				{
					skillTargets.Add(new SkillTarget(defender));
				}
			}
			break;
		case Skill.TargetType.AllAttacker:
			foreach (Attacker attacker in attackers)
			{
				if (attacker.isAlive)
				{
					skillTargets.Add(new SkillTarget(attacker));
				}
			}
			break;
		case Skill.TargetType.AllDefender:
			foreach (Defender defender in defenders)
			{
				if (defender.isAlive)
				{
					skillTargets.Add(new SkillTarget(defender));
				}
			}
			break;
		// Dead defenders are taken without an isAlive check, because this list is the dead ones.
		case Skill.TargetType.AllDeadDefender:
			foreach (Defender defender in deadDefenders)
			{
				skillTargets.Add(new SkillTarget(defender));
			}
			break;
		case Skill.TargetType.RangeAllUnit:
			// Range cases add targets only when CheckDeckIconIsFront is true for the caster;
			// otherwise this case leaves the list empty. Distance uses strict less-than, so a unit
			// exactly at RangeDistance is left out.
			if (CheckDeckIconIsFront(skillChara))
			{
				foreach (Attacker attacker in attackers)
				{
					if (attacker.isAlive)
					{
						float range = (attacker.mapPosition - skillChara.mapPosition).magnitude;
						if (range < skillChara.RangeDistance)
						{
							skillTargets.Add(new SkillTarget(attacker));
						}
					}
				}
				foreach (Defender defender in defenders)
				{
					if (defender.isAlive)
					{
						// VIP defenders skip the deck icon checks. Other defenders need a deck
						// icon that passes CheckDeckIconIsFront before their distance is measured
						// at all.
						if (!defender.isVip)
						{
							if (defender.deckIcon == null)
							{
								continue;
							}
							if (!CheckDeckIconIsFront(defender))
							{
								continue;
							}
						}

						float range = (defender.mapPosition - skillChara.mapPosition).magnitude;
						if (range < skillChara.RangeDistance)
						{
							skillTargets.Add(new SkillTarget(defender));
						}
					}
				}
			}
			break;
		case Skill.TargetType.RangeAllAttacker:
			if (CheckDeckIconIsFront(skillChara))
			{
				foreach (Attacker attacker in attackers)
				{
					if (attacker.isAlive)
					{
						float range = (attacker.mapPosition - skillChara.mapPosition).magnitude;
						if (range < skillChara.RangeDistance)
						{
							skillTargets.Add(new SkillTarget(attacker));
						}
					}
				}
			}
			break;
		case Skill.TargetType.RangeAllDefender:
			if (CheckDeckIconIsFront(skillChara))
			{
				foreach (Defender defender in defenders)
				{
					if (defender.isAlive)
					{
						if (!defender.isVip)
						{
							if (defender.deckIcon == null)
							{
								continue;
							}
							if (!CheckDeckIconIsFront(defender))
							{
								continue;
							}
						}

						float range = (defender.mapPosition - skillChara.mapPosition).magnitude;
						if (range < skillChara.RangeDistance)
						{
							skillTargets.Add(new SkillTarget(defender));
						}
					}
				}
			}
			break;
		case Skill.TargetType.Self:
			skillTargets.Add(new SkillTarget(skillChara));
			break;
		// Position-based skills target the point held in the skillTarget field rather than a
		// character.
		case Skill.TargetType.Free:
		case Skill.TargetType.Floor:
			skillTargets.Add(new SkillTarget(skillTarget.position));
			break;
		case Skill.TargetType.RowFront:
			// Unlike the other unit cases, this walks aliveDefenders and has no distance test. It
			// adds every VIP, plus every non-VIP whose deck icon exists and passes the front
			// check.
			foreach (Defender defender in aliveDefenders)
			{
				if (defender.isVip)
				{
					skillTargets.Add(new SkillTarget(defender));
				}
				else
				{
					if (defender.deckIcon == null)
					{
						continue;
					}
					if (CheckDeckIconIsFront(defender))
					{
						skillTargets.Add(new SkillTarget(defender));
					}
				}
			}
			break;
		// Remaining target types are single picks. The chosen skillTarget is copied in only when
		// it points at a character, so an unset or position-only selection yields an empty list.
		default:
			if (skillTarget != null && skillTarget.chara != null)
			{
				skillTargets.Add(new SkillTarget(skillTarget));
			}
			break;
		}

		// Filtering runs on the finished list. The skill's filter is first split into a chara ID
		// mask and an enemy level mask, and MakeSkillTarget then receives both masks with the
		// list.
		if (skill.isEnableFilter)
		{
			int charaIDMask, enemyLevelMask;
			PlayerParamInfo.MakeFilterMask(skill.filter, out charaIDMask, out enemyLevelMask);
			skillTargets = MakeSkillTarget(skillTargets, charaIDMask, enemyLevelMask);
		}

		return skillTargets;
	}

	// スキルを使うキャラがいない発動かどうか
	private bool IsSkillNoActuate
	{
		get
		{
			// True when no character owns the pending skill, as after an aura book opens the
			// confirm screen and sets _skillChara to null.
			return _skillChara == null;
		}
	}

	/// <summary>
	/// AIのアタッカーが使うスキルのターゲットを決める
	/// </summary>
	private SkillTarget SetAISkillPosition(Vector2 mapPosition, Attacker skillAttacker, Skill skill)
	{
		Chara targetChara = null;
		SkillTarget target = null;

		// Non-selectable skills are centred on the attacker itself. For the two area types, the
		// attacker is returned only when some unit in the matching list is within its
		// RangeDistance; otherwise the result stays null.
		if (!skill.isSelectType)
		{
			bool isOutOfRange = false;
			if (skill.targetType == Skill.TargetType.RangeAllAttacker)
			{
				isOutOfRange = !CheckInRange<Attacker>(skillAttacker.mapPosition, skillAttacker.RangeDistance, attackers);
			}
			else if (skill.targetType == Skill.TargetType.RangeAllDefender)
			{
				isOutOfRange = !CheckInRange<Defender>(skillAttacker.mapPosition, skillAttacker.RangeDistance, aliveDefenders);
			}

			if (!isOutOfRange)
			{
				targetChara = skillAttacker;
			}
		}
		else
		{
			// The aim point is clamped to the screen limits first, so every search below starts
			// inside those bounds.
			Vector2 position = mapPosition;
			position.x = Mathf.Clamp(position.x, screenLimitLeft, screenLimitRight);
			position.y = Mathf.Clamp(position.y, screenLimitTop, screenLimitBottom);

			Chara aimChara = skillAttacker.targetChara;
			// A VIP defender does not count as an aimed defender, so defender skills never keep a
			// VIP through the current aim. Aimed attackers have no such exclusion.
			bool isAimDefender = aimChara != null && !aimChara.isAttacker && !aimChara.IsVip;
			bool isAimAttacker = aimChara != null && aimChara.isAttacker;

			if (skill.targetType == Skill.TargetType.Defender)
			{
				if (isAimDefender)
				{
					targetChara = aimChara;
				}
				else
				{
					targetChara = GetNearestDefender(position, 1000f, false, false, -1, -1, -1);
				}
			}
			else if (skill.targetType == Skill.TargetType.RangeDefender)
			{
				if (isAimDefender && CheckInAttackRange(skillAttacker, aimChara))
				{
					targetChara = aimChara;
				}
				else
				{
					// The current aim is kept only while it is inside RangeDistance. Otherwise the
					// nearest living defender inside the attacker's range is sought, measured from
					// the clamped point.
					targetChara = GetNearestDefenderInRange(aliveDefenders, position, 1000f, skillAttacker.mapPosition, skillAttacker.RangeDistance);
				}
			}
			else if (skill.targetType == Skill.TargetType.Attacker)
			{
				if (isAimAttacker)
				{
					targetChara = aimChara;
				}
				else
				{
					// The first space-separated word of the script picks the search. For example,
					// "Heal 30" splits to "Heal", which lowercases to "heal" and leads to
					// GetWeakenAttacker; any other first word takes the nearest attacker.
					string[] scripts = skill.script.Split(' ');
					if (scripts[0].ToLower() == "heal")
					{
						targetChara = GetWeakenAttacker(position, 1000f, -1);
					}
					else
					{
						targetChara = GetNearestAttacker(position, 1000f, -1, -1);
					}
				}
			}
			else if (skill.targetType == Skill.TargetType.RangeAttacker)
			{
				if (isAimAttacker && CheckInAttackRange(skillAttacker, aimChara))
				{
					targetChara = aimChara;
				}
				else
				{
					string[] scripts = skill.script.Split(' ');
					if (scripts[0].ToLower() == "heal")
					{
						// Here the heal search is centred on the attacker and limited to its
						// range, not the clamped point.
						targetChara = GetWeakenAttacker(skillAttacker.mapPosition, skillAttacker.RangeDistance, -1);
					}
					else
					{
						targetChara = GetNearestAttackerInRange(position, 1000f, skillAttacker.mapPosition, skillAttacker.RangeDistance, -1, -1);
					}
				}
			}
			else if (skill.targetType == Skill.TargetType.Chara)
			{
				Defender nearestDefender = GetNearestDefender(aliveDefenders, position, 1000f);
				Attacker nearestAttacker = GetNearestAttacker(position, 1000f, -1, -1);
				// A target is set only when both sides have a nearest unit; if either is missing
				// the result stays null. Equal distances go to the attacker.
				if (nearestAttacker != null && nearestDefender != null)
				{
					float defenderDist = (nearestDefender.mapPosition - position).magnitude;
					float attackerDist = (nearestAttacker.mapPosition - position).magnitude;
					if (defenderDist < attackerDist)
					{
						targetChara = nearestDefender;
					}
					else
					{
						targetChara = nearestAttacker;
					}
				}
			}
			else if (skill.targetType == Skill.TargetType.Free)
			{
				target = new SkillTarget(position);
			}
			else if (skill.targetType == Skill.TargetType.Floor)
			{
				// Wall-making skills need a floor cell with nobody on it, while other floor skills
				// accept the nearest floor cell even if it is occupied.
				string[] scripts = skill.script.Split(' ');
				if (scripts[0].ToLower() == "makewall")
				{
					target = new SkillTarget(Map.ToPosition(GetNearestMapFloorWithoutChara(Map.ToIntPosition(position))));
				}
				else
				{
					target = new SkillTarget(Map.ToPosition(GetNearestMapFloor(Map.ToIntPosition(position))));
				}
			}
			else if (skill.targetType == Skill.TargetType.Wall)
			{
				IVector2 wall = GetNearestMapWall(Map.ToIntPosition(position));
				// GetNearestMapWall reports "no wall" with a negative x, which leaves target null.
				if (wall.x >= 0)
				{
					target = new SkillTarget(Map.ToPosition(wall));
				}
			}
		}

		// A chosen character takes priority over a position target. Each branch fills only one of
		// the two.
		if (targetChara != null)
		{
			return new SkillTarget(targetChara);
		}
		return target;
	}
}
