/*
 * Drives skill effects on characters and decides where and how skills land, as part of the Manager
 * class. Each physics tick, FixedUpdateSkillEffectsChara advances one character's effects: it
 * applies poison and regeneration, swaps an expired effect for its delayed follow-up, and counts
 * down the stun grace period. The CheckSkillTargetEffect pair tests a skill's script keywords
 * against a target's current effects, and the GetSkillTarget* family picks a position or character
 * near a clamped map point. The arena helpers return multipliers that AddSkillParamChange passes
 * into SkillParam, both for applying stat-change skills and for rewriting explanation text. The
 * last methods form a small reflect-phase state machine that advances one phase handler per tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Runs once per tick for one character and changes its skillEffects list in place. Removals
	/// and additions are gathered into two local lists and applied only after the loop, so the list
	/// is never changed while it is being indexed.
	/// </summary>
	private void FixedUpdateSkillEffectsChara(Chara chara)
	{
		List<SkillEffect> delayedEffects = new List<SkillEffect>();
		List<SkillEffect> expiredEffects = new List<SkillEffect>();
		// Walks from the last effect to the first. A dead character gets no updates, poison or
		// healing, but its stun grace countdown below still runs.
		for (int i = chara.skillEffects.Count - 1; i >= 0; i--)
		{
			SkillEffect skillEffect = chara.skillEffects[i];
			if (chara.isAlive)
			{
				// Update returning false means the effect has ended. The effect is queued for
				// removal, and its delayed follow-up effect, if it has one, is queued to be added.
				if (!skillEffect.Update())
				{
					expiredEffects.Add(skillEffect);
					SkillEffect delaySkillEffect = skillEffect.GetDelaySkillEffect();
					if (delaySkillEffect != null)
					{
						// A curse follow-up gets a visual cue at the character's map effect
						// position and a sound effect when it is queued.
						if (delaySkillEffect.SkillStatusType == SkillEffect.StatusType.Curse)
						{
							this.CreateCharaAnimEffect(chara.mapEffectPosition, 5041, "Make", 50f);
							this.go.PlaySe("status_curse");
						}
						delayedEffects.Add(delaySkillEffect);
					}
					// Ends the whole pass at the first expired effect, so effects at lower indices
					// are not updated, poisoned or healed on this tick.
					break;
				}
				// A negative poison amount means no poison damage. Zero still goes through the
				// damage path unless the character has the DisablePoison attribute.
				int num = skillEffect.PoisonDamage(chara);
				if (num >= 0 && !chara.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
				{
					// In the arena every character is cast to Defender and damaged as an opponent.
					// Outside the arena, the isDefender flag picks the defender path or the
					// attacker path.
					if (this.isArena)
					{
						this.DamageOpponent((Defender)chara, num, Manager.DamageCause.SkillPoison, SkillEffect.AutoType.None);
					}
					else if (chara.isDefender)
					{
						this.DamageDefender((Defender)chara, num, Manager.DamageCause.SkillPoison, SkillEffect.AutoType.None);
					}
					else
					{
						this.DamageAttacker((Attacker)chara, num, Manager.DamageCause.SkillPoison);
					}
				}
				// Only SkillEffectRegenerate instances that also report IsRegenerate heal, and
				// they heal by their own rate.
				if (skillEffect.IsRegenerate() && skillEffect is SkillEffectRegenerate)
				{
					int rate = ((SkillEffectRegenerate)skillEffect).rate;
					chara.UpdateSelfHeal(rate);
				}
				// Stops the pass as soon as the effect list is found empty after this effect's
				// damage and heal steps.
				if (chara.skillEffects.Count == 0)
				{
					break;
				}
			}
		}
		// Expired effects are removed by reference after the loop, so the indices used above stay
		// valid for the whole pass.
		foreach (SkillEffect item in expiredEffects)
		{
			chara.skillEffects.Remove(item);
		}
		// Follow-up effects are appended after the removals, so they take their first Update on
		// the next tick.
		chara.skillEffects.AddRange(delayedEffects);
		// On the tick a stun ends (stunned last tick, not stunned now), the grace counter is
		// loaded from player parameters. The decrement below runs in the same call, so a
		// configured value of N is left at N-1.
		if (chara.isLastStunned && !chara.isStunned)
		{
			chara.stunInvalidFrame = this.go.playerParamInfo.stunInvalidFrame;
		}
		if (chara.stunInvalidFrame > 0)
		{
			chara.stunInvalidFrame--;
		}
	}

	/// <summary>
	/// Pushes the defender's current skill-seal state to its deck icon, if the defender has one.
	/// </summary>
	private void FixedAfterUpdateSkillEffects(Defender defender)
	{
		if (defender.deckIcon != null)
		{
			defender.deckIcon.UpdateSkillSeal(defender.isSkillSeal);
		}
	}

	/// <summary>
	/// Clears effects on defenders only. Attackers keep their skillEffects.
	/// </summary>
	private void ClearSkillEffects()
	{
		foreach (Defender defender in this.defenders)
		{
			defender.skillEffects.Clear();
		}
	}

	/// <summary>
	/// A null character or an attacker counts as front. Any other character is cast to Defender and
	/// reports its deck icon's isFront flag.
	/// </summary>
	private bool CheckDeckIconIsFront(Chara chara)
	{
		if (chara == null)
		{
			return true;
		}
		bool result = true;
		if (!chara.isAttacker)
		{
			Defender defender = chara as Defender;
			result = defender.deckIcon.isFront;
		}
		return result;
	}

	/// <summary>
	/// Both results start as false, and the internal check leaves a result unchanged for a null
	/// target or an unlisted keyword. When a second script exists, both scripts must yield true.
	/// For example, first true and second false returns false.
	/// </summary>
	private bool CheckSkillTargetEffect(Chara skillChara, Chara targetChara, Skill skill)
	{
		bool firstValue = false;
		bool secondValue = false;
		bool hasSecond = false;
		this.CheckSkillTargetEffectInternal(skillChara, targetChara, skill.script, ref firstValue);
		if (!skill.secondScript.IsNullOrEmpty())
		{
			this.CheckSkillTargetEffectInternal(skillChara, targetChara, skill.secondScript, ref secondValue);
			hasSecond = true;
		}
		return hasSecond ? (firstValue && secondValue) : firstValue;
	}

	/// <summary>
	/// Only the first space-separated word of the script, lowercased, picks the rule. The remaining
	/// words are used only by the SkillCure and SkillDispel parsers.
	/// </summary>
	private void CheckSkillTargetEffectInternal(Chara skillChara, Chara chara, string skillScript, ref bool value)
	{
		if (chara != null)
		{
			string[] array = skillScript.Split(new char[]
			{
				' '
			});
			string key = array[0].ToLower();
			// A target flagged isDestroyObject skips every other rule: "attack" and "damage" give
			// false, and every other keyword gives true.
			if (chara.isDestroyObject)
			{
				switch (key)
				{
				case "attack":
				case "damage":
					value = false;
					break;
				default:
					value = true;
					break;
				}
				return;
			}
			switch (key)
			{
			case "cure":
			{
				Manager.AilmentBitsClosure ailments = new Manager.AilmentBitsClosure();
				// A cure cast by an attacker always yields false.
				if (skillChara != null && skillChara.isAttacker)
				{
					value = false;
					return;
				}
				ailments.bits = 0;
				// Each of the target's effects adds its ailment bits through the closure, which
				// starts from zero.
				chara.skillEffects.ForEach(new Action<SkillEffect>(ailments.AddBits));
				SkillCure skillCure = new SkillCure(array);
				// The result is true only when none of the cure mask's ailments are present on the
				// target. For example, mask 6 with bits 2 gives 6 & 2 = 2, so the result is false.
				value = ((skillCure.mask & ailments.bits) == 0);
				break;
			}
			case "dispel":
			{
				if (skillChara != null && skillChara.isAttacker)
				{
					value = false;
					return;
				}
				// Dispel bits from non-auto effects: 1 for no-damage, 2 for parameter up and 4 for
				// parameter down. Effects from auto skills never set a bit.
				int bits = 0;
				foreach (SkillEffect skillEffect in chara.skillEffects)
				{
					if (!skillEffect.isAutoSkill)
					{
						if (skillEffect.CheckParamUp())
						{
							bits |= 2;
						}
						if (skillEffect.IsNoDamage())
						{
							bits |= 1;
						}
						if (skillEffect.CheckParamDown())
						{
							bits |= 4;
						}
					}
				}
				SkillDispel skillDispel = new SkillDispel(array);
				// As with cure, the result is true only when the dispel mask shares no bit with
				// what the target carries. For example, mask 4 with bits 3 gives true.
				value = ((skillDispel.mask & bits) == 0);
				break;
			}
			case "copy":
			case "mspup":
			case "spheal":
				// These three keywords test only whether the target is the VIP.
				value = chara.IsVip;
				break;
			}
		}
	}

	/// <summary>
	/// Clamps both axes into 96..608. For example, (50, 700) becomes (96, 608).
	/// </summary>
	private Vector2 GetSkillMapPosition(Vector2 mapPosition)
	{
		Vector2 result = mapPosition;
		result.x = Mathf.Clamp(result.x, 96f, 608f);
		result.y = Mathf.Clamp(result.y, 96f, 608f);
		return result;
	}

	/// <summary>
	/// Chooses a search by the skill's target type, always using a 1000 search radius. Target types
	/// not listed return null.
	/// </summary>
	private Manager.SkillTarget GetSkillTargetMeNoActuate(Vector2 skillMapPosition, int typeMask, int attrMask, Skill skill)
	{
		switch (skill.targetType)
		{
		case Skill.TargetType.AllAttacker:
			return this.GetSkillTargetAttacker(skillMapPosition, typeMask, attrMask);
		case Skill.TargetType.AllDefender:
		case Skill.TargetType.RowFront:
		case Skill.TargetType.AllDeadDefender:
			return this.GetSkillTargetDefender(skillMapPosition, typeMask, attrMask);
		case Skill.TargetType.AllUnit:
			return this.GetSkillTargetChara(skillMapPosition, typeMask, attrMask);
		}
		return null;
	}

	/// <summary>
	/// Dispatches on isAttacker to the typed overload. skillChara is read before any null check.
	/// </summary>
	private Manager.SkillTarget GetSkillTargetMe(Vector2 skillMapPosition, int typeMask, int attrMask, Chara skillChara, Skill skill)
	{
		if (skillChara.isAttacker)
		{
			return this.GetSkillTargetMe(skillMapPosition, typeMask, attrMask, (Attacker)skillChara, skill);
		}
		return this.GetSkillTargetMe(skillMapPosition, typeMask, attrMask, (Defender)skillChara, skill);
	}

	private Manager.SkillTarget GetSkillTargetMe(Vector2 skillMapPosition, int typeMask, int attrMask, Attacker skillAttacker, Skill skill)
	{
		string text = skill.script.Split(new char[]
		{
			' '
		})[0].ToLower();
		// For cure or dispel, an attacker must be found within the caster's range (matching the
		// masks), but the returned target is still the caster itself.
		if (text == "cure" || text == "dispel")
		{
			Attacker nearestAttackerInRange = this.GetNearestAttackerInRange(skillMapPosition, 1000f, skillAttacker.mapPosition, skillAttacker.RangeDistance, typeMask, attrMask);
			return (nearestAttackerInRange != null) ? new Manager.SkillTarget(skillAttacker) : null;
		}
		return (skillAttacker != null) ? new Manager.SkillTarget(skillAttacker) : null;
	}

	private Manager.SkillTarget GetSkillTargetMe(Vector2 skillMapPosition, int typeMask, int attrMask, Defender skillDefender, Skill skill)
	{
		string[] array = skill.script.Split(new char[]
		{
			' '
		});
		string text = array[0].ToLower();
		if (text == "cure" || text == "dispel")
		{
			// Both cure and dispel are parsed as SkillCure here, and that mask is passed to the
			// defender search. As with attackers, the caster is returned only if the search finds
			// someone.
			SkillCure skillCure = new SkillCure(array);
			Defender nearestDefenderInRange = this.GetNearestDefenderInRange(skillMapPosition, 1000f, skillDefender.mapPosition, (float)skillDefender.RangeDistance, skillCure.mask, false, typeMask, attrMask);
			return (nearestDefenderInRange != null) ? new Manager.SkillTarget(skillDefender) : null;
		}
		return (skillDefender != null) ? new Manager.SkillTarget(skillDefender) : null;
	}

	private Manager.SkillTarget GetSkillTargetAttacker(Vector2 skillMapPosition, int typeMask, int attrMask)
	{
		// Searches for the nearest attacker within a 1000 radius that matches the type and
		// attribute masks. Null means none was found.
		Attacker nearestAttacker = this.GetNearestAttacker(skillMapPosition, 1000f, typeMask, attrMask);
		return (nearestAttacker != null) ? new Manager.SkillTarget(nearestAttacker) : null;
	}

	private Manager.SkillTarget GetSkillTargetAttacker(Vector2 skillMapPosition, int typeMask, int attrMask, Attacker skillAttacker, Skill skill)
	{
		// A "copy" skill targets the nearest attacker other than the caster. Every other skill
		// uses the plain nearest-attacker search.
		if (skill.script.Split(new char[]
		{
			' '
		})[0].ToLower() == "copy")
		{
			Attacker nearestAttackerWithoutChara = this.GetNearestAttackerWithoutChara(skillMapPosition, 1000f, skillAttacker, false, typeMask, attrMask);
			return (nearestAttackerWithoutChara != null) ? new Manager.SkillTarget(nearestAttackerWithoutChara) : null;
		}
		return this.GetSkillTargetAttacker(skillMapPosition, typeMask, attrMask);
	}

	private Manager.SkillTarget GetSkillTargetRangeAttacker(Vector2 skillMapPosition, int typeMask, int attrMask, Chara skillChara)
	{
		// The search is limited to the caster's own range around its map position, on top of the
		// 1000 radius from the skill point.
		Attacker nearestAttackerInRange = this.GetNearestAttackerInRange(skillMapPosition, 1000f, skillChara.mapPosition, skillChara.RangeDistance, typeMask, attrMask);
		return (nearestAttackerInRange != null) ? new Manager.SkillTarget(nearestAttackerInRange) : null;
	}

	private Manager.SkillTarget GetSkillTargetDefender(Vector2 skillMapPosition, int typeMask, int attrMask)
	{
		Defender nearestDefender = this.GetNearestDefender(skillMapPosition, 1000f, true, false, typeMask, attrMask, -1);
		return (nearestDefender != null) ? new Manager.SkillTarget(nearestDefender) : null;
	}

	private Manager.SkillTarget GetSkillTargetDefender(Vector2 skillMapPosition, int typeMask, int attrMask, Defender skillDefender, Skill skill)
	{
		if (skill.script.Split(new char[]
		{
			' '
		})[0].ToLower() == "copy")
		{
			// A "copy" skill excludes both the casting defender and the VIP from the search.
			List<Defender> list = new List<Defender>();
			list.Add(skillDefender);
			list.Add(this.vip);
			Defender nearestDefenderWithoutChara = this.GetNearestDefenderWithoutChara(skillMapPosition, 1000f, list, true, false, typeMask, attrMask);
			return (nearestDefenderWithoutChara != null) ? new Manager.SkillTarget(nearestDefenderWithoutChara) : null;
		}
		return this.GetSkillTargetDefender(skillMapPosition, typeMask, attrMask);
	}

	private Manager.SkillTarget GetSkillTargetRangeDefender(Vector2 skillMapPosition, int typeMask, int attrMask, Chara skillChara)
	{
		// Calls the range overload that takes a bool in place of a cure mask.
		Defender nearestDefenderInRange = this.GetNearestDefenderInRange(skillMapPosition, 1000f, skillChara.mapPosition, (float)skillChara.RangeDistance, true, typeMask, attrMask);
		return (nearestDefenderInRange != null) ? new Manager.SkillTarget(nearestDefenderInRange) : null;
	}

	private Manager.SkillTarget GetSkillTargetChara(Vector2 skillMapPosition, int typeMask, int attrMask)
	{
		Defender nearestDefender = this.GetNearestDefender(skillMapPosition, 1000f, true, false, typeMask, attrMask, -1);
		Attacker nearestAttacker = this.GetNearestAttacker(skillMapPosition, 1000f, typeMask, attrMask);
		if (nearestAttacker != null && nearestDefender != null)
		{
			// Compares the distances of the two candidates from the skill point. The defender wins
			// only when strictly closer, so a tie picks the attacker. Choosing the attacker also
			// stores the result in the skillTarget field, which the defender branch does not do.
			float magnitude = (nearestDefender.mapPosition - skillMapPosition).magnitude;
			float magnitude2 = (nearestAttacker.mapPosition - skillMapPosition).magnitude;
			return (magnitude < magnitude2) ? new Manager.SkillTarget(nearestDefender) : (this.skillTarget = new Manager.SkillTarget(nearestAttacker));
		}
		// With only one candidate found, the attacker is checked first, then the defender. Null
		// means neither was found.
		return (nearestAttacker != null) ? new Manager.SkillTarget(nearestAttacker) : ((nearestDefender != null) ? new Manager.SkillTarget(nearestDefender) : null);
	}

	/// <summary>
	/// Targets the given point itself, with no character or tile search.
	/// </summary>
	private Manager.SkillTarget GetSkillTargetFree(Vector2 skillMapPosition)
	{
		return new Manager.SkillTarget(skillMapPosition);
	}

	private Manager.SkillTarget GetSkillTargetFloor(Vector2 skillMapPosition, Skill skill)
	{
		if (skill.script.Split(new char[]
		{
			' '
		})[0].ToLower() == "makewall")
		{
			// Converting to a grid position and back snaps the target onto a tile. "makewall"
			// needs a floor tile with no character on it.
			return new Manager.SkillTarget(Map.ToPosition(this.GetNearestMapFloorWithoutChara(Map.ToIntPosition(skillMapPosition))));
		}
		return new Manager.SkillTarget(Map.ToPosition(this.GetNearestMapFloor(Map.ToIntPosition(skillMapPosition))));
	}

	private Manager.SkillTarget GetSkillTargetWall(Vector2 skillMapPosition)
	{
		IVector2 nearestMapWall = this.GetNearestMapWall(Map.ToIntPosition(skillMapPosition));
		// A negative x from the wall search means no wall was found, and that gives null.
		return (0 > nearestMapWall.x) ? null : new Manager.SkillTarget(Map.ToPosition(nearestMapWall));
	}

	/// <summary>
	/// Returns a multiplier for how long the effect lasts. It is 1 outside the arena or for any
	/// case not matched below. Only weakening versions of stat skills are reduced: the resist ratio
	/// is looked up by the skill's target group.
	/// </summary>
	private float ApplyArenaAttenuationPhase(Skill skill, string[] words)
	{
		if (!this.isArena)
		{
			return 1f;
		}
		string text = words[0].ToLower();
		switch (text)
		{
		case "paralyze":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParalyze.GetDampingEffectRatio(skill.targetGroup);
		case "atkup":
		{
			SkillAtkUp skillAtkUp = new SkillAtkUp(words);
			// For atkup, a rate below 1 counts as a reduction.
			if (skillAtkUp.rate < 1f)
			{
				return this.GetArenaParamResistParamDown(skill, words[0].ToLower());
			}
			break;
		}
		case "defup":
		{
			SkillDefUp skillDefUp = new SkillDefUp(words);
			// For defup, non-offset types count as a reduction when the rate is below 1. Offset
			// types count as one when the second word starts with '-'.
			if (skillDefUp.defUpType != SkillDefUp.DefUpType.Offset)
			{
				if (skillDefUp.rate < 1f)
				{
					return this.GetArenaParamResistParamDown(skill, words[0].ToLower());
				}
			}
			else if (words[1][0] == '-')
			{
				return this.GetArenaParamResistParamDown(skill, words[0].ToLower());
			}
			break;
		}
		case "hpup":
		case "mspup":
		case "aspup":
		case "rspup":
		case "rngup":
		case "spdup":
			// For these keywords, a reduction is marked by a leading '-' on the second word, so
			// the script must have at least two words.
			if (words[1][0] == '-')
			{
				return this.GetArenaParamResistParamDown(skill, words[0].ToLower());
			}
			break;
		}
		return 1f;
	}

	/// <summary>
	/// Maps a lowercased stat keyword to its per-stat damping ratio for the skill's target group.
	/// Any other keyword gives 1.
	/// </summary>
	private float GetArenaParamResistParamDown(Skill skill, string words)
	{
		switch (words)
		{
		case "hpup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetHpUpDampingEffectRatio(skill.targetGroup);
		case "mspup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetMspUpDampingEffectRatio(skill.targetGroup);
		case "atkup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetAtkUpDampingEffectRatio(skill.targetGroup);
		case "defup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetDefUpDampingEffectRatio(skill.targetGroup);
		case "aspup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetAspUpDampingEffectRatio(skill.targetGroup);
		case "rspup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetRspUpDampingEffectRatio(skill.targetGroup);
		case "rngup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetRngUpDampingEffectRatio(skill.targetGroup);
		case "spdup":
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistParamDown.GetSpdUpDampingEffectRatio(skill.targetGroup);
		}
		return 1f;
	}

	/// <summary>
	/// Returns the arena multiplier for how strongly an effect applies. Only "attack" scripts are
	/// damped, and everything else gives 1.
	/// </summary>
	private float ApplyArenaAttenuationRate(Skill skill, string[] words)
	{
		if (!this.isArena)
		{
			return 1f;
		}
		string text = words[0].ToLower();
		if (text == "attack")
		{
			return this.go.arenaParamBin.arenaParamData.arenaParam_ResistSkillAttack.GetDampingEffectRatio(skill.targetGroup);
		}
		return 1f;
	}

	/// <summary>
	/// Outside the arena the explanation text is returned unchanged. In the arena the duration or
	/// drain rate shown in it is rewritten to match the damped values.
	/// </summary>
	private string ApplyArenaAttenuationExplanation(Skill skill)
	{
		if (!this.isArena)
		{
			return skill.explanationJP;
		}
		string text = skill.explanationJP;
		string[] words = skill.script.Split(new char[]
		{
			' '
		});
		string keyword = words[0].ToLower();
		switch (keyword)
		{
		case "paralyze":
		case "atkup":
		case "defup":
		case "hpup":
		case "mspup":
		case "aspup":
		case "rspup":
		case "rngup":
		case "spdup":
		{
			// A SkillParam built with no caster and a cooperation value of 1 yields the damped
			// duration in seconds. It is converted to frames for the text.
			Manager.SkillParam skillParam = new Manager.SkillParam(null, skill, 1, new Func<Skill, string[], float>(this.ApplyArenaAttenuationPhase), null);
			int skillKeepFrame = skillParam.FloatToInt(skillParam.skillKeepSec);
			text = skill.ReplaceExplanationPhase(text, skillKeepFrame, false);
			break;
		}
		case "attack":
		{
			SkillAttack skillAttack = new SkillAttack(words);
			// Only drain attacks have their rate rewritten, using the damped apply ratio.
			if (skillAttack.attackType == SkillAttack.AttackType.Drain)
			{
				Manager.SkillParam skillParam2 = new Manager.SkillParam(null, skill, 1, null, new Func<Skill, string[], float>(this.ApplyArenaAttenuationRate));
				text = skill.ReplaceExplanationRate(text, skillAttack.rate, skillParam2.skillApplyRatio, false);
			}
			break;
		}
		}
		// The second script is handled the same way, and its duration is written into the
		// second-skill part of the text by passing true.
		string[] secondWords = skill.secondScript.Split(new char[]
		{
			' '
		});
		string secondKeyword = secondWords[0].ToLower();
		switch (secondKeyword)
		{
		case "paralyze":
		case "atkup":
		case "defup":
		case "hpup":
		case "mspup":
		case "aspup":
		case "rspup":
		case "rngup":
		case "spdup":
		{
			Manager.SkillParam skillParam3 = new Manager.SkillParam(null, skill.SecondSkill(), 1, new Func<Skill, string[], float>(this.ApplyArenaAttenuationPhase), null);
			int skillKeepFrame2 = skillParam3.FloatToInt(skillParam3.skillKeepSec);
			text = skill.ReplaceExplanationPhase(text, skillKeepFrame2, true);
			break;
		}
		case "attack":
		{
			SkillAttack skillAttack2 = new SkillAttack(secondWords);
			if (skillAttack2.attackType == SkillAttack.AttackType.Drain)
			{
				Manager.SkillParam skillParam4 = new Manager.SkillParam(null, skill.SecondSkill(), 1, null, new Func<Skill, string[], float>(this.ApplyArenaAttenuationRate));
				text = skill.ReplaceExplanationRate(text, skillAttack2.rate, skillParam4.skillApplyRatio, false);
			}
			break;
		}
		}
		return text;
	}

	/// <summary>
	/// Applies one stat-change script to a target and reports Success, Reflect or Resist. All
	/// per-stat closures share one ParamChangeClosure that holds the skill, target, parsed words,
	/// SkillParam and addRate.
	/// </summary>
	private Manager.AddSkillResult AddSkillParamChange(Chara caster, Chara target, Skill skill, bool reflectable, bool isSecond, SkillEffect.AutoType isAuto)
	{
		Manager.ParamChangeClosure paramChange = new Manager.ParamChangeClosure();
		paramChange.skill = skill;
		paramChange.isAuto = isAuto;
		paramChange.target = target;
		paramChange.isSecond = isSecond;
		paramChange.manager = this;
		paramChange.words = paramChange.skill.script.Split(new char[]
		{
			' '
		});
		Func<Skill, string[], float> arenaSkillKeepFrameAttenuation = null;
		Func<Skill, string[], float> arenaApplyRateAttenuation = null;
		// The arena damping delegates are passed to SkillParam only in the arena, so elsewhere
		// SkillParam gets null for both.
		if (this.isArena)
		{
			arenaSkillKeepFrameAttenuation = new Func<Skill, string[], float>(this.ApplyArenaAttenuationPhase);
			arenaApplyRateAttenuation = new Func<Skill, string[], float>(this.ApplyArenaAttenuationRate);
		}
		paramChange.skillParam = new Manager.SkillParam(caster, paramChange.skill, this._skillCoop, arenaSkillKeepFrameAttenuation, arenaApplyRateAttenuation);
		Manager.SkillTarget skillTarget = new Manager.SkillTarget(paramChange.target);
		ISkillParamChange skillParamChange = null;
		Action<int> action = null;
		int applyFrame = 0;
		paramChange.addRate = 0f;
		if (caster != null)
		{
			// The last script word and the caster's HP as a percentage set addRate. Without a
			// caster, addRate stays 0.
			SkillCommandExecute.CommandChangeRate(paramChange.words[paramChange.words.Length - 1], caster.HpRatio * 100f, out paramChange.addRate);
		}
		string text = paramChange.words[0].ToLower();
		switch (text)
		{
		case "hpup":
		{
			Manager.HPUpClosure hpUp = new Manager.HPUpClosure();
			hpUp.paramChange = paramChange;
			hpUp.manager = this;
			hpUp.skillHPUp = new SkillHPUp(paramChange.words);
			skillParamChange = hpUp.skillHPUp;
			// applyFrame is the keep duration after the target's resistance to this stat. The
			// closure's Apply is kept as an action and run later with the chosen duration.
			applyFrame = paramChange.target.ApplyResistHp(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(hpUp.Apply);
			break;
		}
		case "mspup":
		{
			// A VIP target reports Success for mspup without any effect being applied.
			if (paramChange.target.IsVip)
			{
				return Manager.AddSkillResult.Success;
			}
			Manager.MSPUpClosure mspUp = new Manager.MSPUpClosure();
			mspUp.paramChange = paramChange;
			mspUp.manager = this;
			mspUp.skillMSPUp = new SkillMSPUp(paramChange.words);
			skillParamChange = mspUp.skillMSPUp;
			applyFrame = paramChange.target.ApplyResistMsp(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(mspUp.Apply);
			break;
		}
		case "atkup":
		{
			Manager.AtkUpClosure atkUp = new Manager.AtkUpClosure();
			atkUp.paramChange = paramChange;
			atkUp.manager = this;
			atkUp.skillAtkUp = new SkillAtkUp(paramChange.words);
			skillParamChange = atkUp.skillAtkUp;
			applyFrame = paramChange.target.ApplyResistAtk(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(atkUp.Apply);
			break;
		}
		case "defup":
		{
			Manager.DefUpClosure defUp = new Manager.DefUpClosure();
			defUp.paramChange = paramChange;
			defUp.manager = this;
			defUp.skillDefUp = new SkillDefUp(paramChange.words);
			skillParamChange = defUp.skillDefUp;
			applyFrame = paramChange.target.ApplyResistDef(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(defUp.Apply);
			break;
		}
		case "aspup":
		{
			Manager.AspUpClosure aspUp = new Manager.AspUpClosure();
			aspUp.paramChange = paramChange;
			aspUp.manager = this;
			aspUp.skillAspUp = new SkillAspUp(paramChange.words);
			skillParamChange = aspUp.skillAspUp;
			applyFrame = paramChange.target.ApplyResistAsp(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(aspUp.Apply);
			break;
		}
		case "rspup":
		{
			Manager.RspUpClosure rspUp = new Manager.RspUpClosure();
			rspUp.paramChange = paramChange;
			rspUp.manager = this;
			rspUp.skillRspUp = new SkillRspUp(paramChange.words);
			skillParamChange = rspUp.skillRspUp;
			applyFrame = paramChange.target.ApplyResistRsp(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(rspUp.Apply);
			break;
		}
		case "rngup":
		{
			Manager.RngUpClosure rngUp = new Manager.RngUpClosure();
			rngUp.paramChange = paramChange;
			rngUp.manager = this;
			rngUp.skillRngUp = new SkillRngUp(paramChange.words);
			skillParamChange = rngUp.skillRngUp;
			applyFrame = paramChange.target.ApplyResistRange(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(rngUp.Apply);
			break;
		}
		case "spdup":
		{
			Manager.SpdUpClosure spdUp = new Manager.SpdUpClosure();
			spdUp.paramChange = paramChange;
			spdUp.manager = this;
			spdUp.skillSpdUp = new SkillSpdUp(paramChange.words);
			skillParamChange = spdUp.skillSpdUp;
			applyFrame = paramChange.target.ApplyResistSpeed(paramChange.skillParam.skillKeepFrame);
			action = new Action<int>(spdUp.Apply);
			break;
		}
		}
		// A successful reflect queues the reflect action on the target and returns before anything
		// is applied to it.
		if (reflectable)
		{
			SkillReflectAction skillReflectAction = this.TryReflectParamChange(caster, paramChange.skill, paramChange.target, skillParamChange, paramChange.isAuto);
			if (skillReflectAction != null)
			{
				paramChange.target.reflectActions.Add(skillReflectAction);
				return Manager.AddSkillResult.Reflect;
			}
		}
		if (skillParamChange is SkillAlterParam)
		{
			bool isUp = false;
			// SkillAlterParam changes must pass the target's CheckApplyParamSkill check; when it
			// fails, the method falls through to Resist.
			if (skillTarget.CheckApplyParamSkill(skillParamChange as SkillAlterParam, applyFrame, ref isUp))
			{
				// When isUp comes back true, the full duration is applied instead of the resisted
				// one.
				action(isUp ? paramChange.skillParam.skillKeepFrame : applyFrame);
				return Manager.AddSkillResult.Success;
			}
		}
		else
		{
			// Other change types are always applied with the full keep frame.
			action(paramChange.skillParam.skillKeepFrame);
			return Manager.AddSkillResult.Success;
		}
		return Manager.AddSkillResult.Resist;
	}

	/// <summary>
	/// Switches the phase-effect state to Reflect and resets the reflect machine to Intro at frame
	/// 0 with no acting character.
	/// </summary>
	private void InitPhaseEffectOfReflect()
	{
		this.phaseEffectState = Manager.PhaseEffectState.Reflect;
		this.reflectActionChara = null;
		this.reflectActionFrame = 0;
		this.reflectActionPhase = Manager.ReflectActionPhase.Intro;
	}

	private void FixedUpdatePhaseEffectOfReflect()
	{
		// Runs handlers in a loop until a phase keeps its value. Each phase change resets the
		// frame to 0, so the new phase's handler starts in the same tick. The frame is then
		// advanced once.
		while (true)
		{
			Manager.ReflectActionPhase reflectActionPhase = this.reflectActionPhase;
			this.FixedUpdatePhaseEffectOfReflectInternal();
			if (reflectActionPhase != this.reflectActionPhase)
			{
				this.reflectActionFrame = 0;
			}
			else
			{
				break;
			}
		}
		this.reflectActionFrame++;
	}

	private void FixedUpdatePhaseEffectOfReflectInternal()
	{
		switch (this.reflectActionPhase)
		{
		case Manager.ReflectActionPhase.Intro:
			this.FixedUpdatePhaseEffectOfReflectOfIntro();
			break;
		case Manager.ReflectActionPhase.PhaseSelect:
			this.FixedUpdatePhaseEffectOfReflectOfPhaseSelect();
			break;
		case Manager.ReflectActionPhase.Common:
			this.FixedUpdatePhaseEffectOfReflectOfCommon();
			break;
		case Manager.ReflectActionPhase.AttackRepeat:
			this.FixedUpdatePhaseEffectOfReflectOfAttackRepeat();
			break;
		case Manager.ReflectActionPhase.Outro:
			this.FixedUpdatePhaseEffectOfReflectOfOutro();
			break;
		}
	}

	private void FixedUpdatePhaseEffectOfReflectOfIntro()
	{
		// The frame is 0 on the first call after init, so Intro switches on its 51st tick, when
		// the frame reaches 50.
		if (this.reflectActionFrame < 50)
		{
			return;
		}
		this.reflectActionPhase = Manager.ReflectActionPhase.PhaseSelect;
	}
}
